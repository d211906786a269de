<%@ Control Language="C#" AutoEventWireup="true" Inherits="SolviRia.FinalBuilderServer.Web.UserControls.ucUserStatistics" %>
<table>
    <tr><td><asp:Label ID="Label1" runat="server" Text="Active users:" /></td><td><asp:Label ID="LabelActiveUsers" runat="server" /></td></tr>
    <tr><td><asp:Label ID="Label2" runat="server" Text="Inactive users:" /></td><td><asp:Label ID="LabelInactiveUsers" runat="server" /></td></tr>
    <tr><td><asp:Label ID="Label3" runat="server" Text="Total users:" /></td><td><asp:Label ID="LabelTotalUsers" runat="server" /></td></tr>
    <tr><td>Unused user licenses:</td><td><asp:Label ID="LabelLicensesRemaining" runat="server" /></td></tr>
</table>
