<%@ Control Language="C#" AutoEventWireup="true" Inherits="SolviRia.FinalBuilderServer.Web.UserControls.ucServerUpdateControl" %>
<asp:ImageButton ID="ImageButtonCheckForUpdate" runat="server" ImageUrl="~/Images/Refresh.gif" OnClick="LinkButtonCheckForUpdate_Click" />
<asp:LinkButton ID="LinkButtonCheckForUpdate" runat="server" Text="Check for Updates" OnClick="LinkButtonCheckForUpdate_Click" />
<asp:Label ID="LabelUpdateAvailability" runat="server" Visible="false" />
<asp:Panel ID="PanelUpdateInformation" runat="server" Visible="false">
    <table id="TableUpdateInformation" runat="server">
        <tr><td>Current version:</td><td><asp:Label ID="LabelCurrentVersion" runat="server" /></td></tr>
        <tr><td>Available version:</td><td><asp:Label ID="LabelAvailableVersion" runat="server" /></td></tr>
        <tr><td>Download:</td><td><asp:HyperLink ID="HyperLinkUpdateDownload" runat="server" /></td></tr>
    </table>
    <asp:BulletedList ID="BulletedListChangeHistory" runat="server" />
</asp:Panel>
