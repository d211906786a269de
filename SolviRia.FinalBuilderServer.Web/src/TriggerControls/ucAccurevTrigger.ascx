<%@ Control Language="C#" AutoEventWireup="true" Inherits="SolviRia.FinalBuilderServer.Web.TriggerControls.ucAccurevTrigger" %>
<table>
    <tr><td colspan="2"><asp:RadioButton ID="RadioButtonSpecifyDepot" runat="server" GroupName="Source" Text="Monitor a depot stream" Checked="true" /></td></tr>
    <tr><td colspan="2"><asp:Panel ID="PanelSpecifyDepot" runat="server">Depot <asp:TextBox ID="TextBoxDepotName" runat="server" /> Stream <asp:TextBox ID="TextBoxStreamName" runat="server" /></asp:Panel></td></tr>
    <tr><td colspan="2"><asp:RadioButton ID="RadioButtonSpecifyWorkspace" runat="server" GroupName="Source" Text="Monitor a workspace" /></td></tr>
    <tr><td colspan="2"><asp:Panel ID="PanelSpecifyWorkspace" runat="server">Workspace folder <asp:TextBox ID="TextBoxWorkspaceDirectory" runat="server" Columns="50" />
        <asp:CheckBox ID="CheckBoxUpdateAutomatically" runat="server" Text="Update the workspace when triggered" /></asp:Panel></td></tr>
    <tr><td></td><td><asp:CheckBox ID="CheckBoxSyncTime" runat="server" Text="Synchronise the time with the server" /></td></tr>
    <tr><td>AccuRev executable</td><td><asp:TextBox ID="TextBoxPath" runat="server" Columns="50" /></td></tr>
    <tr><td>Server</td><td><asp:TextBox ID="TextBoxServer" runat="server" Columns="50" /></td></tr>
    <tr><td colspan="2"><asp:RadioButton ID="RadioButtonSpecifyCredentials" runat="server" GroupName="Login" Text="Log in as" /></td></tr>
    <tr><td colspan="2"><asp:Panel ID="PanelSpecifyCredentials" runat="server">User <asp:TextBox ID="TextBoxUsername" runat="server" /> Password <asp:TextBox ID="TextBoxPassword" runat="server" TextMode="Password" /></asp:Panel></td></tr>
    <tr><td colspan="2"><asp:RadioButton ID="RadioButtonTraditionalAuthentication" runat="server" GroupName="Login" Text="Use the current login" Checked="true" /></td></tr>
</table>
