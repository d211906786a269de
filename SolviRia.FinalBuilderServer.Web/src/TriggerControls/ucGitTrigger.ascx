<%@ Control Language="C#" AutoEventWireup="true" Inherits="SolviRia.FinalBuilderServer.Web.TriggerControls.ucGitTrigger" %>
<table>
    <tr><td>Repository</td><td><asp:TextBox ID="TextBoxRepoLocation" runat="server" Columns="50" /></td></tr>
    <tr><td>Git install folder</td><td><asp:TextBox ID="TextBoxExecLocation" runat="server" Columns="50" /></td></tr>
    <tr><td></td><td><asp:CheckBox ID="CheckBoxLongCommitHash" runat="server" Text="Show the long commit hash" /></td></tr>
    <tr><td></td><td><asp:CheckBox ID="CheckBoxUpdate" runat="server" Text="Update the repository from a remote repository" /></td></tr>
    <tr><td>Remote repository</td><td><asp:TextBox ID="TextBoxRemoteRepo" runat="server" Columns="50" /></td></tr>
    <tr><td>Remote branch</td><td><asp:TextBox ID="TextBoxRemoteBranch" runat="server" Columns="50" /></td></tr>
</table>
