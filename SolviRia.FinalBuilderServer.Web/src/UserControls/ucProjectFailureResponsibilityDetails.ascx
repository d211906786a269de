<%@ Control Language="C#" AutoEventWireup="true" Inherits="SolviRia.FinalBuilderServer.Web.UserControls.ucProjectFailureResponsibilityDetails" %>
<asp:Panel ID="PanelNoResponsibility" runat="server">No one is responsible for this failure.</asp:Panel>
<asp:Panel ID="PanelCurrentResponsibility" runat="server">
    Responsible: <asp:Label ID="LabelResponsibleUser" runat="server" /><br />
    <asp:Label ID="LabelComment" runat="server" />
</asp:Panel>
