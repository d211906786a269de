<%@ Control Language="C#" AutoEventWireup="true" Inherits="SolviRia.FinalBuilderServer.Web.TriggerControls.ucSubversionTrigger" %>
<table>
    <tr><td><asp:RadioButton ID="rbByURL" runat="server" GroupName="Source" Text="Repository URL" Checked="true" /></td><td><asp:DropDownList ID="cmbSvnMethod" runat="server" /> <asp:TextBox ID="txtSvnPath" runat="server" Columns="40" /> <asp:CustomValidator ID="validateSvnPath" runat="server" Display="Dynamic" ErrorMessage="A repository URL is required." /></td></tr>
    <tr><td><asp:RadioButton ID="rbByWorkingFolder" runat="server" GroupName="Source" Text="Working folder" /></td><td><asp:TextBox ID="txtWorkFold" runat="server" Columns="50" /> <asp:CustomValidator ID="validateWorkFold" runat="server" Display="Dynamic" ErrorMessage="A working folder is required." /></td></tr>
    <tr><td></td><td><asp:CheckBox ID="chkGetLatest" runat="server" Text="Update the working folder when triggered" /></td></tr>
    <tr><td>User</td><td><asp:TextBox ID="txtUsername" runat="server" Columns="50" /></td></tr>
    <tr><td></td><td><asp:CheckBox ID="chkSetPassword" runat="server" Text="Set password" /> <asp:TextBox ID="txtPassword" runat="server" TextMode="Password" /></td></tr>
    <tr><td>svn executable</td><td><asp:TextBox ID="txtSvnExe" runat="server" Columns="50" /></td></tr>
</table>
