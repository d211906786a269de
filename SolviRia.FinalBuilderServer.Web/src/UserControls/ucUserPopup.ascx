<%@ Control Language="C#" AutoEventWireup="true" Inherits="SolviRia.FinalBuilderServer.Web.UserControls.ucUserPopup" %>
<asp:HyperLink ID="HyperLinkUser" runat="server" />
<fbs:FloatingPanel ID="PanelUserInformation" runat="server" CssClass="popup" TriggerControl="HyperLinkUser">
    <asp:Image ID="ImageUser" runat="server" ImageUrl="~/Images/User.gif" />
    <asp:Label ID="LabelName" runat="server" /><br />
    E-mail: <asp:Label ID="LabelEmail" runat="server" /><br />
    Phone: <asp:Label ID="LabelPhone" runat="server" /><br />
    <asp:Label ID="LabelDescription" runat="server" />
</fbs:FloatingPanel>
