<%@ Control Language="C#" AutoEventWireup="true" Inherits="SolviRia.FinalBuilderServer.Web.TriggerControls.ucScriptBasedTrigger" %>
<table>
    <tr><td>Language</td><td><asp:DropDownList ID="DropDownListScriptingLanguage" runat="server" /></td></tr>
    <tr id="trIronPythonInstall"><td>IronPython folder</td><td><asp:TextBox ID="TextBoxInstallDir" runat="server" Columns="50" /></td></tr>
    <tr><td>OnExecute script</td><td><asp:TextBox ID="TextBoxOnExecuteScript" runat="server" TextMode="MultiLine" Rows="12" Columns="80" /></td></tr>
    <tr id="lastExecutionMessage" runat="server" visible="false"><td>Last run</td><td><asp:TextBox ID="TextBoxDebugMessages" runat="server" TextMode="MultiLine" Rows="6" Columns="80" ReadOnly="true" /></td></tr>
</table>
