<%@ Control Language="C#" AutoEventWireup="true" Inherits="SolviRia.FinalBuilderServer.Web.UserControls.ucProjectStatsControl" %>
<table>
    <tr><th colspan="2">Statistics</th></tr>
    <tr><td>Total builds:</td><td><asp:Label ID="lblTotalBuilds" runat="server" /></td></tr>
    <tr><td><asp:Image ID="imgSuccess" runat="server" ImageUrl="~/Images/ProjectSuccess.gif" /> Successful:</td><td><asp:Label ID="lblSuccessfulBuilds" runat="server" /></td></tr>
    <tr><td><asp:Image ID="imgFailure" runat="server" ImageUrl="~/Images/ProjectFailure.gif" /> Failed:</td><td><asp:Label ID="lblFailedBuilds" runat="server" /></td></tr>
    <tr><td>Success ratio:</td><td><asp:Label ID="lblSuccessRatio" runat="server" />
        <asp:Image ID="imgRatioSuccess" runat="server" ImageUrl="~/Images/BarSuccess.gif" Height="8" Width="0" BackColor="Green" /><asp:Image ID="imgRatioFailure" runat="server" ImageUrl="~/Images/BarFailure.gif" Height="8" Width="0" BackColor="Red" /></td></tr>
    <tr><td>Since last build:</td><td><asp:Label ID="lblTimeSinceLastBuild" runat="server" /></td></tr>
</table>
