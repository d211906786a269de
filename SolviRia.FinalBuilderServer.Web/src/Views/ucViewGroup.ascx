<%@ Control Language="C#" AutoEventWireup="true" Inherits="SolviRia.FinalBuilderServer.Web.Views.ucViewGroup" %>
<asp:Panel ID="PanelGroupContainer" runat="server">
    <asp:Literal ID="LiteralProjectGroupHeader" runat="server" />
    <div><asp:PlaceHolder ID="PlaceHolderView" runat="server" /></div>
</asp:Panel>
