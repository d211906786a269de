<%@ Control Language="C#" AutoEventWireup="true" Inherits="SolviRia.FinalBuilderServer.Web.TriggerControls.ucStarTeamTrigger" %>
<table>
    <tr><td>Server</td><td><asp:TextBox ID="txtServerName" runat="server" Columns="50" /></td></tr>
    <tr><td>Port</td><td><asp:TextBox ID="txtServerPort" runat="server" Columns="6" Text="49201" /> <asp:RegularExpressionValidator ID="validatePort" runat="server" ControlToValidate="txtServerPort" ValidationExpression="\d+" Display="Dynamic" ErrorMessage="Enter a port number." /></td></tr>
    <tr><td>Project path</td><td><asp:TextBox ID="txtProjectPath" runat="server" Columns="50" /></td></tr>
    <tr><td>Files</td><td><asp:TextBox ID="txtFileSpec" runat="server" Columns="50" Text="*" /></td></tr>
    <tr><td></td><td><asp:CheckBox ID="chkRecurse" runat="server" Text="Include sub folders" /> <asp:CheckBox ID="chkGet" runat="server" Text="Get the latest files when triggered" /></td></tr>
    <tr><td>User</td><td><asp:TextBox ID="txtUsername" runat="server" Columns="50" /></td></tr>
    <tr><td></td><td><input type="checkbox" id="CheckBoxChangePassword" runat="server" /> Set password <asp:TextBox ID="txtPassword" runat="server" TextMode="Password" /></td></tr>
    <tr><td>Working folder</td><td><asp:RadioButton ID="radioNoOverride" runat="server" GroupName="Override" Text="As set in StarTeam" Checked="true" /> <asp:RadioButton ID="radioOverrideView" runat="server" GroupName="Override" Text="Override the view's" /> <asp:RadioButton ID="radioOverrideFolder" runat="server" GroupName="Override" Text="Override the folder's" /><br /><asp:TextBox ID="txtWorkingDir" runat="server" Columns="50" /></td></tr>
    <tr><td></td><td><asp:CheckBox ID="chkOnlyNotCurrent" runat="server" Text="Only files that are not current" /></td></tr>
    <tr><td>stcmd executable</td><td><asp:TextBox ID="txtSTCMDPath" runat="server" Columns="50" /> <asp:RequiredFieldValidator ID="installValidator" runat="server" ControlToValidate="txtSTCMDPath" Display="Dynamic" ErrorMessage="The stcmd executable is required." /></td></tr>
    <tr><td>Locale</td><td><asp:DropDownList ID="DropDownListLocales" runat="server">
            <asp:ListItem Value="" Text="(default)" /><asp:ListItem Value="en-US" Text="English" /><asp:ListItem Value="de-DE" Text="German" /><asp:ListItem Value="fr-FR" Text="French" /><asp:ListItem Value="ja-JP" Text="Japanese" />
        </asp:DropDownList></td></tr>
</table>
