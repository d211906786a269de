<%@ Control Language="C#" AutoEventWireup="true" Inherits="SolviRia.FinalBuilderServer.Web.UserControls.ucLastBuildResultsControl" %>
<%@ Register TagPrefix="uc" TagName="FailedProjectLabel" Src="~/UserControls/ucFailedProjectLabel.ascx" %>
<%@ Register TagPrefix="uc" TagName="UserPopup" Src="~/UserControls/ucUserPopup.ascx" %>
<table>
    <tr><th colspan="2"><asp:Label ID="lblHeader" runat="server" /></th></tr>
    <tr><td>Status:</td><td><asp:Label ID="lblStatus" runat="server" /> <uc:FailedProjectLabel ID="FailedProjectLabelStatus" runat="server" />
        <asp:HyperLink ID="HyperLinkError" runat="server" Visible="false" ForeColor="Red" /></td></tr>
    <tr id="rowUnitTestResults" runat="server" visible="false"><td><asp:HyperLink ID="HyperLinkUnitTests" runat="server" Text="Unit tests:" /></td>
        <td><asp:Label ID="LabelUnitTestsPassed" runat="server" /> passed, <asp:Label ID="LabelUnitTestsFailed" runat="server" /> failed</td></tr>
    <tr><td>Started by:</td><td><uc:UserPopup ID="UserPopupStartedBy" runat="server" /></td></tr>
    <tr><td>Started at:</td><td><asp:Label ID="lblStartedAt" runat="server" /></td></tr>
    <tr id="RowElapsed" runat="server"><td><span id="SpanElapsed" runat="server">Duration:</span></td><td><asp:Label ID="lblElapsed" runat="server" /></td></tr>
    <tr id="RowFinished" runat="server"><td>Finished at:</td><td><asp:Label ID="lblFinishedAt" runat="server" /></td></tr>
</table>
