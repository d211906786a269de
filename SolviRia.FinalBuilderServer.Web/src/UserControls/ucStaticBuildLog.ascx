<%@ Control Language="C#" AutoEventWireup="true" Inherits="SolviRia.FinalBuilderServer.Web.UserControls.ucStaticBuildLog" %>
<asp:Literal ID="LiteralStaticLog" runat="server" />
