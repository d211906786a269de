<%@ Control Language="C#" AutoEventWireup="true" Inherits="SolviRia.FinalBuilderServer.Web.UserControls.ucVariablePrompt" %>
<asp:Panel ID="PanelContent" runat="server">
    <asp:Panel ID="PanelVariableValues" runat="server" />
</asp:Panel>
