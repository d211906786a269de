<%@ Control Language="C#" AutoEventWireup="true" Inherits="SolviRia.FinalBuilderServer.Web.UserControls.ucRunningActions" %>
<asp:UpdatePanel ID="UpdatePanelRunningActions" runat="server">
    <ContentTemplate>
        <asp:Repeater ID="RepeaterActions" runat="server">
            <ItemTemplate><div><img src="<%# ResolveUrl("~/Images/actionRunning.gif") %>" alt="" /> <%# HttpUtility.HtmlEncode((string)Eval("Text")) %></div></ItemTemplate>
        </asp:Repeater>
        <asp:Timer ID="TimerRunningActions" runat="server" Interval="5000" OnTick="TimerRunningActions_Tick" />
    </ContentTemplate>
</asp:UpdatePanel>
