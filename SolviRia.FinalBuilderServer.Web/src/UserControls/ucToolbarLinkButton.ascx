<%@ Control Language="C#" AutoEventWireup="true" Inherits="SolviRia.FinalBuilderServer.Web.UserControls.ucToolbarLinkButton" %>
<asp:Panel ID="PanelButtonContainer" runat="server" CssClass="toolbarButton">
    <asp:Panel ID="ButtonContents" runat="server">
        <asp:HyperLink ID="HyperLinkToolbar" runat="server"><asp:Image ID="ImageToolbar" runat="server" /> <asp:Label ID="LabelToolbar" runat="server" /></asp:HyperLink>
    </asp:Panel>
</asp:Panel>
