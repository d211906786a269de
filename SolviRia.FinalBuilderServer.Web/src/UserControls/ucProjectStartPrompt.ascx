<%@ Control Language="C#" AutoEventWireup="true" Inherits="SolviRia.FinalBuilderServer.Web.UserControls.ucProjectStartPrompt" %>
<%@ Register TagPrefix="uc" TagName="VariablePrompt" Src="~/UserControls/ucVariablePrompt.ascx" %>
<%@ Register TagPrefix="uc" TagName="UserPopup" Src="~/UserControls/ucUserPopup.ascx" %>
<asp:Panel ID="PanelSuspended" runat="server" Visible="false">
    The project was suspended by <uc:UserPopup ID="UserPopupSuspendedBy" runat="server" /> for another <asp:Label ID="LabelSuspendedFor" runat="server" />.<br />
    <asp:Label ID="LabelSuspensionReason" runat="server" />
</asp:Panel>
<asp:Panel ID="PanelConcurrentLimit" runat="server" Visible="false">
    The server already runs the most builds at once it is allowed to (<asp:Label ID="LabelConcurrentLimit" runat="server" />).
</asp:Panel>
<asp:Panel ID="PanelRunning" runat="server" Visible="false">The project is running.</asp:Panel>
<asp:Panel ID="PanelQueue" runat="server" Visible="false">
    The queue already holds <asp:Label ID="LabelQueueCount" runat="server" />. <asp:HyperLink ID="HyperLink1" runat="server" NavigateUrl="~/BuildQueue.aspx" Text="View the queue" />
</asp:Panel>
<asp:Panel ID="PanelCondition" runat="server" Visible="false">
    The project has <asp:Label ID="LabelConditions" runat="server" />.
    <asp:Label ID="LabelRequeue" runat="server" Text="The build can be queued until the conditions are met." />
    <asp:Label ID="LabelCannotQueue" runat="server" Text="The build cannot be queued." />
</asp:Panel>
<asp:Panel ID="PanelRadioButtons" runat="server">
    <asp:RadioButton ID="RadioQueue" runat="server" GroupName="StartMode" Text="Queue the build" Checked="true" /><br />
    <fbs:SecureRadioButton ID="RadioBypass" runat="server" GroupName="StartMode" Text="Start the build now" Permissions="ForceProjectStart" />
</asp:Panel>
<asp:Panel ID="PanelVariables" runat="server">
    <uc:VariablePrompt ID="VariablePromptControl" runat="server" />
</asp:Panel>
<asp:ImageButton ID="ImageButtonStart" runat="server" ImageUrl="~/Images/ProjectStart.gif" OnClick="LinkButtonStart_Click" />
<asp:LinkButton ID="LinkButtonStart" runat="server" Text="Start" OnClick="LinkButtonStart_Click" />
