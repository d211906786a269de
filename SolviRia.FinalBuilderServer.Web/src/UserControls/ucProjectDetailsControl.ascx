<%@ Control Language="C#" AutoEventWireup="true" Inherits="SolviRia.FinalBuilderServer.Web.UserControls.ucProjectDetailsControl" %>
<%@ Register TagPrefix="uc" TagName="ProjectSuspension" Src="~/UserControls/ucProjectSuspension.ascx" %>
<table>
    <tr><th colspan="2">Details</th></tr>
    <tr><td>Project file:</td><td><asp:Label ID="lblProjectFile" runat="server" /></td></tr>
    <tr><td>Triggers:</td><td><asp:Label ID="lblTriggers" runat="server" /></td></tr>
    <tr><td>Conditions:</td><td><asp:Label ID="LabelConditions" runat="server" /></td></tr>
    <tr><td>Suspended:</td><td><uc:ProjectSuspension ID="ProjectSuspensionControl" runat="server" /></td></tr>
    <tr><td>Queue:</td><td><asp:HyperLink ID="HyperLinkQueueStatus" runat="server" NavigateUrl="~/BuildQueue.aspx" /></td></tr>
</table>
