<%@ Control Language="C#" AutoEventWireup="true" Inherits="SolviRia.FinalBuilderServer.Web.Views.ucDetailsViewControl" %>
<asp:PlaceHolder ID="PlaceHolderProjects" runat="server" />
