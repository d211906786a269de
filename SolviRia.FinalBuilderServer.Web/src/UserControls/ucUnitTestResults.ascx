<%@ Control Language="C#" AutoEventWireup="true" Inherits="SolviRia.FinalBuilderServer.Web.UserControls.ucUnitTestResults" %>
<asp:Repeater ID="RepeaterResults" runat="server">
    <HeaderTemplate><table class="projects"><tr><th></th><th>Test</th><th>Result</th><th>Duration</th></tr></HeaderTemplate>
    <ItemTemplate>
        <tr>
            <td><img src="<%# GetResultImage(Container.DataItem) %>" alt="" /></td>
            <td><%# HttpUtility.HtmlEncode((string)Eval("Name")) %></td>
            <td><%# GetResultText(Container.DataItem) %></td>
            <td><%# GetFriendlyDuration(Container.DataItem) %></td>
        </tr>
        <tr runat="server" visible="<%# ContainsMessage(Container.DataItem) %>"><td></td><td colspan="3"><%# HttpUtility.HtmlEncode((string)Eval("Message")) %></td></tr>
        <tr runat="server" visible="<%# ContainsStackTrace(Container.DataItem) %>"><td></td><td colspan="3"><pre><%# HttpUtility.HtmlEncode((string)Eval("StackTrace")) %></pre></td></tr>
    </ItemTemplate>
    <FooterTemplate></table></FooterTemplate>
</asp:Repeater>
