<%@ Control Language="C#" AutoEventWireup="true" Inherits="SolviRia.FinalBuilderServer.Web.amChart.GraphingHostControl" %>
<asp:Panel ID="PanelGraph" runat="server" />
<asp:Literal ID="LiteralGraphScript" runat="server" />
