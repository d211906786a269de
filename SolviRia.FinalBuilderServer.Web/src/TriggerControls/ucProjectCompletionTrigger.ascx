<%@ Control Language="C#" AutoEventWireup="true" Inherits="SolviRia.FinalBuilderServer.Web.TriggerControls.ucProjectCompletionTrigger" %>
<table>
    <tr><td>Project</td><td><asp:DropDownList ID="DropDownListProjects" runat="server" DataTextField="Name" DataValueField="ProjectID" /></td></tr>
    <tr><td>Result</td><td><asp:DropDownList ID="DropDownListResult" runat="server" /></td></tr>
    <tr><td>Started by</td><td><asp:DropDownList ID="DropDownListStartedBy" runat="server" /></td></tr>
</table>
