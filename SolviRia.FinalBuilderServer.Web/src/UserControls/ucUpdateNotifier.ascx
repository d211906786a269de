<%@ Control Language="C#" AutoEventWireup="true" Inherits="SolviRia.FinalBuilderServer.Web.UserControls.ucUpdateNotifier" %>
<div class="warning">
    A new version is available: <asp:HyperLink ID="HyperLinkDownload" runat="server" Text="download" />
    <asp:LinkButton ID="LinkButtonDismiss" runat="server" Text="Dismiss" OnClick="LinkButtonDismiss_Click" />
</div>
<fbs:PopupPanel ID="PopupPanelUpdate" runat="server" TriggerControl="HyperLinkDownload" CancelTriggerOnClick="true" CloseControl="HyperLinkPopupPanelClose" CancelCloseOnClick="true">
    <asp:HyperLink ID="HyperLinkPopupPanelClose" runat="server" NavigateUrl="#"><asp:Image ID="ImagePopupPanelClose" runat="server" ImageUrl="~/Images/Close.gif" AlternateText="Close" /></asp:HyperLink>
    <table id="TableUpdateInformation" runat="server">
        <tr><td>Current version:</td><td><asp:Label ID="LabelCurrentVersion" runat="server" /></td></tr>
        <tr><td>Available version:</td><td><asp:Label ID="LabelAvailableVersion" runat="server" /></td></tr>
        <tr><td>Download:</td><td><asp:HyperLink ID="HyperLinkUpdateDownload" runat="server" /></td></tr>
    </table>
    <asp:BulletedList ID="BulletedListChangeHistory" runat="server" />
</fbs:PopupPanel>
