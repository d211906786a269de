<%@ Control Language="C#" AutoEventWireup="true" Inherits="SolviRia.FinalBuilderServer.Web.UserControls.ucFailedProjectLabel" %>
<%@ Register TagPrefix="uc" TagName="ResponsibilityDetails" Src="~/UserControls/ucProjectFailureResponsibilityDetails.ascx" %>
<asp:Image ID="ImageFailedBuild" runat="server" ImageUrl="~/Images/ProjectFailure.gif" />
<asp:HyperLink ID="HyperLinkResponsibleUser" runat="server"><asp:Image ID="ImageResponsibleUser" runat="server" /></asp:HyperLink>
<fbs:FloatingPanel ID="FloatingProjectResponsiblity" runat="server" CssClass="popup" TriggerControl="HyperLinkResponsibleUser">
    <uc:ResponsibilityDetails ID="FailureDetails" runat="server" />
</fbs:FloatingPanel>
