<%@ Control Language="C#" AutoEventWireup="true" Inherits="SolviRia.FinalBuilderServer.Web.TriggerConditionControls.ucTimeSinceCondition" %>
<asp:Label ID="LabelProjects" runat="server" Text="At least" />
<asp:TextBox ID="TextBoxTime" runat="server" Columns="4" Text="1" />
<asp:DropDownList ID="DropDownListTimeUnits" runat="server"><asp:ListItem Text="Minutes" /><asp:ListItem Text="Hours" Selected="True" /><asp:ListItem Text="Days" /></asp:DropDownList>
<asp:Label ID="LabelFromThe" runat="server" Text="have passed since the" /><br />
<input type="radio" id="RadioButtonLastRun" runat="server" name="Since" checked="true" /> <asp:Label ID="LabelLastRun" runat="server" Text="last run" /><br />
<input type="radio" id="RadioButtonLastTriggered" runat="server" name="Since" /> <asp:Label ID="LabelLastTriggered" runat="server" Text="last run started by" />
<span id="spanLastTriggered" runat="server" style="display: none"><asp:DropDownList ID="DropDownListTriggers" runat="server" DataTextField="Name" DataValueField="TriggerID" /></span><br />
<asp:CheckBox ID="CheckBoxDynamicDelay" runat="server" Text="Queue a build until the time has passed" />
