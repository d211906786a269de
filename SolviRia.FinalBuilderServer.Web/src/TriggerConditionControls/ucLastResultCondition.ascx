<%@ Control Language="C#" AutoEventWireup="true" Inherits="SolviRia.FinalBuilderServer.Web.TriggerConditionControls.ucDependencyCondition" %>
The last build of <asp:DropDownList ID="DropDownListProjects" runat="server" DataTextField="Name" DataValueField="ProjectID" />
<asp:RadioButtonList ID="RadioBoxListResult" runat="server" RepeatDirection="Horizontal">
    <asp:ListItem Value="True" Text="succeeded" Selected="True" />
    <asp:ListItem Value="False" Text="failed" />
</asp:RadioButtonList>
