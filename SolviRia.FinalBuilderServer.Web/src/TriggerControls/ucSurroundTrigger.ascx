<%@ Control Language="C#" AutoEventWireup="true" Inherits="SolviRia.FinalBuilderServer.Web.TriggerControls.ucSurroundTrigger" %>
<table>
    <tr><td colspan="2"><asp:RadioButton ID="rbRepoPath" runat="server" GroupName="Source" Text="Repository" Checked="true" /></td></tr>
    <tr><td colspan="2"><asp:Panel ID="PanelRepositoryPath" runat="server">Repository <asp:TextBox ID="txtRepository" runat="server" Columns="40" /> <asp:CustomValidator ID="validateRepository" runat="server" Display="Dynamic" ErrorMessage="A repository is required." /> Branch <asp:TextBox ID="txtBranch" runat="server" /></asp:Panel></td></tr>
    <tr><td colspan="2"><asp:RadioButton ID="rbWorkingDir" runat="server" GroupName="Source" Text="Working folder" /></td></tr>
    <tr><td colspan="2"><asp:Panel ID="PanelWorkingDirectory" runat="server"><asp:TextBox ID="txtWorkingDir" runat="server" Columns="50" /> <asp:CustomValidator ID="validateWorkingDirectory" runat="server" Display="Dynamic" ErrorMessage="A working folder is required." /></asp:Panel></td></tr>
    <tr><td></td><td><asp:CheckBox ID="chkRecurse" runat="server" Text="Include sub folders" /> <asp:CheckBox ID="chkGet" runat="server" Text="Get the latest files when triggered" /></td></tr>
    <tr><td>User</td><td><asp:TextBox ID="txtUsername" runat="server" Columns="50" /></td></tr>
    <tr><td></td><td><input type="checkbox" id="CheckBoxChangePassword" runat="server" /> Set password <asp:TextBox ID="txtPassword" runat="server" TextMode="Password" /></td></tr>
    <tr><td>Server</td><td><asp:TextBox ID="txtServer" runat="server" Columns="50" /></td></tr>
    <tr><td><asp:Label ID="lblPort" runat="server" Text="Port" /></td><td><asp:TextBox ID="txtPort" runat="server" Columns="6" Text="4900" /> <asp:RegularExpressionValidator ID="validatePort" runat="server" ControlToValidate="txtPort" ValidationExpression="\d+" Display="Dynamic" ErrorMessage="Enter a port number." /></td></tr>
    <tr><td>Surround install folder</td><td><asp:TextBox ID="txtSurroundInstall" runat="server" Columns="50" /> <asp:RequiredFieldValidator ID="installValidator" runat="server" ControlToValidate="txtSurroundInstall" Display="Dynamic" ErrorMessage="The install folder is required." /></td></tr>
</table>
