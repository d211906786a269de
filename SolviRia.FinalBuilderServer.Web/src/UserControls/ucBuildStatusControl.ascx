<%@ Control Language="C#" AutoEventWireup="true" Inherits="SolviRia.FinalBuilderServer.Web.UserControls.ucBuildStatusControl" %>
<%@ Register TagPrefix="uc" TagName="ToolbarLinkButton" Src="~/UserControls/ucToolbarLinkButton.ascx" %>
<%@ Register TagPrefix="uc" TagName="LastBuildResults" Src="~/UserControls/ucLastBuildResultsControl.ascx" %>
<%@ Register TagPrefix="uc" TagName="ProjectStats" Src="~/UserControls/ucProjectStatsControl.ascx" %>
<%@ Register TagPrefix="uc" TagName="ProjectDetails" Src="~/UserControls/ucProjectDetailsControl.ascx" %>
<%@ Register TagPrefix="uc" TagName="ProjectStartPrompt" Src="~/UserControls/ucProjectStartPrompt.ascx" %>
<table class="buildStatus">
    <tr>
        <td colspan="3">
            <asp:Image ID="ImageStatus" runat="server" Visible="false" />
            <b><asp:Label ID="LabelProject" runat="server" /></b>
            <asp:HyperLink ID="HyperLinkRSS" runat="server" Text="RSS" />
        </td>
    </tr>
    <tr>
        <td colspan="3" class="toolbar">
            <uc:ToolbarLinkButton ID="ToolBarButtonStart" runat="server" Visible="false" Text="Start Running" />
            <uc:ToolbarLinkButton ID="ToolBarButtonStop" runat="server" Visible="false" Text="Stop Running" />
            <uc:ToolbarLinkButton ID="ToolBarButtonViewLog" runat="server" Visible="false" Text="View Log" ImageUrl="~/Images/View.gif" />
            <uc:ToolbarLinkButton ID="ToolbarButtonProjectHistory" runat="server" Visible="false" Text="History" ImageUrl="~/Images/ProjectBuildHistory.gif" />
            <uc:ToolbarLinkButton ID="ToolbarButtonEdit" runat="server" Visible="false" Text="Edit" ImageUrl="~/Images/ProjectEdit.gif" />
        </td>
    </tr>
    <tr id="trTriggerErrors" runat="server" visible="false">
        <td colspan="3" style="color: Red">A trigger of this project is in error. <asp:HyperLink ID="lnkEditProject" runat="server" Text="Edit the project's triggers" /></td>
    </tr>
    <tr>
        <td><uc:LastBuildResults ID="ucLastBuildResultsControl1" runat="server" /></td>
        <td><uc:ProjectStats ID="UcProjectStatsControl1" runat="server" /></td>
        <td><uc:ProjectDetails ID="UcProjectDetailsControl1" runat="server" /></td>
    </tr>
</table>
<fbs:PopupPanel ID="PopupPanelPrompt" runat="server" CssClass="popup" CancelTriggerOnClick="true" CloseControl="HyperLinkPopupPanelClose" CancelCloseOnClick="true" CloseOtherPopups="true">
    <asp:Image ID="ImageVariablePrompt" runat="server" ImageUrl="~/Images/ProjectVariablePrompt.gif" />
    Start <asp:Label ID="LabelVariablePrompt" runat="server" />
    <asp:HyperLink ID="HyperLinkPopupPanelClose" runat="server" NavigateUrl="#"><asp:Image ID="ImagePopupPanelClose" runat="server" ImageUrl="~/Images/Close.gif" AlternateText="Close" /></asp:HyperLink>
    <uc:ProjectStartPrompt ID="ProjectStartPrompt" runat="server" Visible="false" />
</fbs:PopupPanel>
