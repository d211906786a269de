<%@ Control Language="C#" AutoEventWireup="true" Inherits="SolviRia.FinalBuilderServer.Web.TriggerControls.ucVssTrigger" %>
<table>
    <tr><td><asp:RadioButton ID="rbSelectProject" runat="server" GroupName="Source" Text="Project" Checked="true" /></td><td><asp:TextBox ID="txtProject" runat="server" Columns="50" Text="$/" /></td></tr>
    <tr><td><asp:RadioButton ID="rbWorkFolder" runat="server" GroupName="Source" Text="Working folder" /></td><td><asp:TextBox ID="txtWorkFolder" runat="server" Columns="50" /></td></tr>
    <tr><td></td><td><asp:CheckBox ID="chkRecurse" runat="server" Text="Include sub projects" /> <asp:CheckBox ID="chkGetLatest" runat="server" Text="Get the latest files when triggered" /> <asp:CheckBox ID="CheckBoxOverwriteWritableOnGet" runat="server" Text="Replace writable files" /></td></tr>
    <tr><td>User</td><td><asp:TextBox ID="txtUsername" runat="server" Columns="50" /> <asp:RequiredFieldValidator ID="validateUsername" runat="server" ControlToValidate="txtUsername" Display="Dynamic" ErrorMessage="A user name is required." /></td></tr>
    <tr><td></td><td><asp:CheckBox ID="chkSetPassword" runat="server" Text="Set password" /> <asp:TextBox ID="txtPassword" runat="server" TextMode="Password" /></td></tr>
    <tr><td>ss executable</td><td><asp:TextBox ID="txtSSExe" runat="server" Columns="50" /></td></tr>
    <tr><td>SourceSafe database</td><td><asp:TextBox ID="txtSSDir" runat="server" Columns="50" /></td></tr>
    <tr><td>Locale</td><td><asp:DropDownList ID="DropDownListLocales" runat="server">
            <asp:ListItem Value="" Text="(default)" /><asp:ListItem Value="en-US" Text="English" /><asp:ListItem Value="de-DE" Text="German" /><asp:ListItem Value="fr-FR" Text="French" /><asp:ListItem Value="ja-JP" Text="Japanese" />
        </asp:DropDownList></td></tr>
</table>
