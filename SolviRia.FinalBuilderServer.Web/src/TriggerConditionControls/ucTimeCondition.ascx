<%@ Control Language="C#" AutoEventWireup="true" Inherits="SolviRia.FinalBuilderServer.Web.TriggerConditionControls.ucTimeCondition" %>
<asp:Label ID="LabelProjects" runat="server" Text="Builds may run between" />
<asp:DropDownList ID="DropDownListTimeBegin" runat="server" /> and <asp:DropDownList ID="DropDownListTimeEnd" runat="server" /><br />
<asp:CheckBox ID="CheckBoxDynamicDelay" runat="server" Text="Queue a build until the start of that time" />
