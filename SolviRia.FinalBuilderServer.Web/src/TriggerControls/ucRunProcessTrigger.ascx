<%@ Control Language="C#" AutoEventWireup="true" Inherits="SolviRia.FinalBuilderServer.Web.TriggerControls.ucRunProcessTrigger" %>
<table>
    <tr id="trLastOutputHeader" runat="server" visible="false"><td colspan="2">Output of the last run</td></tr>
    <tr id="trLastOutputButton" runat="server" visible="false"><td colspan="2"><asp:LinkButton ID="btnViewOutput" runat="server" Text="Show" CausesValidation="false" OnClick="btnViewOutput_Click" /></td></tr>
    <tr id="trLastOutput" runat="server" visible="false"><td colspan="2"><asp:TextBox ID="txtLastOutput" runat="server" TextMode="MultiLine" Rows="6" Columns="80" ReadOnly="true" />
        <asp:LinkButton ID="btnHideOutput" runat="server" Text="Hide" CausesValidation="false" OnClick="btnHideOutput_Click" /></td></tr>
    <tr><td>Process</td><td><asp:TextBox ID="txtProcessName" runat="server" Columns="50" /> <asp:RequiredFieldValidator ID="procRequireD" runat="server" ControlToValidate="txtProcessName" Display="Dynamic" ErrorMessage="A process is required." /></td></tr>
    <tr><td>Working folder</td><td><asp:TextBox ID="txtWorkingDir" runat="server" Columns="50" /></td></tr>
    <tr><td>Arguments</td><td><asp:TextBox ID="txtArguments" runat="server" Columns="50" /></td></tr>
    <tr><td></td><td><asp:CheckBox ID="chkVerboseLogging" runat="server" Text="Verbose logging" /></td></tr>
    <tr><td colspan="2"><asp:CheckBox ID="chkStdOut" runat="server" Text="Trigger on the process output" /></td></tr>
    <tr id="ProcessDetails" runat="server" style="display: none"><td></td><td>Text <asp:TextBox ID="txtStdOut" runat="server" />
        <asp:RadioButton ID="rbMatchIfFound" runat="server" GroupName="Match" Text="found" Checked="true" /> <asp:RadioButton ID="rbMatchIfNotFound" runat="server" GroupName="Match" Text="not found" />
        <asp:CheckBox ID="chkRegExp" runat="server" Text="Regular expression" /></td></tr>
    <tr><td colspan="2"><asp:CheckBox ID="chkExitCode" runat="server" Text="Trigger on the exit code" /></td></tr>
    <tr id="ExitCodeDetails" runat="server" style="display: none"><td></td><td>Exit codes <asp:TextBox ID="txtEditCode" runat="server" /></td></tr>
    <tr><td colspan="2"><asp:CheckBox ID="chkFileSystem" runat="server" Text="Trigger on file changes" /></td></tr>
    <tr id="trFileSystemDetails" runat="server" style="display: none"><td></td><td>Files <asp:TextBox ID="txtFileSpec" runat="server" /> <asp:CheckBox ID="chkRecurse" runat="server" Text="Include sub folders" /></td></tr>
    <tr><td colspan="2"><asp:CustomValidator ID="minimumOneMethodValidator" runat="server" Display="Dynamic" ErrorMessage="Choose at least one way to detect a change." /></td></tr>
    <tr><td>Keep output</td><td><asp:RadioButtonList ID="RadioButtonListTriggerOutput" runat="server" RepeatDirection="Horizontal" AutoPostBack="true" CausesValidation="false" OnSelectedIndexChanged="RadioButtonListTriggerOutput_SelectedIndexChanged">
            <asp:ListItem Value="0" Text="None" Selected="True" /><asp:ListItem Value="1" Text="All" /><asp:ListItem Value="2" Text="Filtered" />
        </asp:RadioButtonList>
        <asp:Panel ID="PanelFilteredOutput" runat="server" Visible="false">Filter <asp:TextBox ID="TextBoxFilter" runat="server" /></asp:Panel></td></tr>
</table>
