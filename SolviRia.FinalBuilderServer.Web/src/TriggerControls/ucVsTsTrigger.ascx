<%@ Control Language="C#" AutoEventWireup="true" Inherits="SolviRia.FinalBuilderServer.Web.TriggerControls.ucVsTsTrigger" %>
<table>
    <tr><td>Server</td><td><asp:TextBox ID="txtServer" runat="server" Columns="50" /> <asp:RequiredFieldValidator ID="validateServer" runat="server" ControlToValidate="txtServer" Display="Dynamic" ErrorMessage="A server is required." /></td></tr>
    <tr><td>Path</td><td><asp:TextBox ID="txtPath" runat="server" Columns="50" Text="$/" /> <asp:RequiredFieldValidator ID="validatePath" runat="server" ControlToValidate="txtPath" Display="Dynamic" ErrorMessage="A path is required." /></td></tr>
    <tr><td>User</td><td><asp:TextBox ID="txtUsername" runat="server" Columns="50" /></td></tr>
    <tr><td></td><td><asp:CheckBox ID="chkSetPassword" runat="server" Text="Set password" /> <asp:TextBox ID="txtPassword" runat="server" TextMode="Password" /></td></tr>
    <tr><td></td><td><asp:CheckBox ID="chkRecurse" runat="server" Text="Include sub folders" /> <asp:CheckBox ID="chkAutoGet" runat="server" Text="Get the latest files when triggered" /></td></tr>
    <tr><td>Workspace</td><td><asp:TextBox ID="txtWorkspace" runat="server" Columns="50" /> <asp:CustomValidator ID="validateWorkspace" runat="server" Display="Dynamic" ErrorMessage="A workspace is required to get the latest files." /></td></tr>
</table>
