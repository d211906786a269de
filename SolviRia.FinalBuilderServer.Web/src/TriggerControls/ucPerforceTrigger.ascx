<%@ Control Language="C#" AutoEventWireup="true" Inherits="SolviRia.FinalBuilderServer.Web.TriggerControls.ucPerforceTrigger" %>
<table>
    <tr><td>Depot path</td><td><asp:TextBox ID="txtPath" runat="server" Columns="50" /></td></tr>
    <tr><td>Server</td><td><asp:TextBox ID="txtServer" runat="server" Columns="50" /> <asp:RegularExpressionValidator ID="validateServer" runat="server" ControlToValidate="txtServer" ValidationExpression="[^:]+:\d+" Display="Dynamic" ErrorMessage="Enter the server as host:port." /></td></tr>
    <tr><td></td><td><asp:CheckBox ID="chkGetLatest" runat="server" Text="Sync when triggered" /></td></tr>
    <tr><td>Client</td><td><asp:TextBox ID="txtClient" runat="server" Columns="50" /></td></tr>
    <tr><td>User</td><td><asp:TextBox ID="txtUsername" runat="server" Columns="50" /></td></tr>
    <tr><td></td><td><asp:CheckBox ID="chkSetPassword" runat="server" Text="Set password" /> <asp:TextBox ID="txtPassword" runat="server" TextMode="Password" /></td></tr>
    <tr><td></td><td><asp:CheckBox ID="CheckBoxUseTickedBasedAuthentication" runat="server" Text="Ticket based authentication" /></td></tr>
    <tr><td>p4 executable</td><td><asp:TextBox ID="txtP4Exe" runat="server" Columns="50" /></td></tr>
</table>
