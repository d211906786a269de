<%@ Control Language="C#" AutoEventWireup="true" Inherits="SolviRia.FinalBuilderServer.Web.TriggerControls.ucVaultTrigger" %>
<table>
    <tr><td>Repository</td><td><asp:TextBox ID="txtRepositoryName" runat="server" Columns="50" /></td></tr>
    <tr><td>Path</td><td><asp:TextBox ID="txtPath" runat="server" Columns="50" Text="$" /></td></tr>
    <tr><td>Server</td><td><asp:TextBox ID="txtServer" runat="server" Columns="50" /></td></tr>
    <tr><td>User</td><td><asp:TextBox ID="txtUsername" runat="server" Columns="50" /></td></tr>
    <tr><td></td><td><asp:CheckBox ID="chkSetPassword" runat="server" Text="Set password" /> <asp:TextBox ID="txtPassword" runat="server" TextMode="Password" /></td></tr>
    <tr><td></td><td><asp:CheckBox ID="chkRecursive" runat="server" Text="Include sub folders" /> <asp:CheckBox ID="chkSSL" runat="server" Text="Use SSL" /> <asp:CheckBox ID="chkGetLatest" runat="server" Text="Get the latest files when triggered" /></td></tr>
    <tr><td>vault executable</td><td><asp:TextBox ID="txtExePath" runat="server" Columns="50" /></td></tr>
</table>
