<%@ Page Language="C#" MasterPageFile="~/MasterPage.Master" AutoEventWireup="true" Inherits="SolviRia.FinalBuilderServer.Web.TriggerEdit" Title="FinalBuilder Server - Edit Trigger" %>
<%@ Register TagPrefix="uc" TagName="InlineVariableEditor" Src="~/UserControls/ProjectVariableEditor/ucInlineVariableEditor.ascx" %>
<asp:Content ContentPlaceHolderID="ContentPlaceHolderMain" runat="server">
    <h1><asp:Label ID="lblTitle" runat="server" Text="Edit Trigger" /></h1>
    <table>
        <tr><td>Name</td><td><asp:TextBox ID="txtTriggerName" runat="server" Columns="50" />
            <asp:RequiredFieldValidator ID="RequiredFieldValidator1" runat="server" ControlToValidate="txtTriggerName" Display="Dynamic" ErrorMessage="A trigger name is required." /></td></tr>
        <tr><td>Description</td><td><asp:TextBox ID="txtDescription" runat="server" Columns="50" /></td></tr>
        <tr><td>Type</td><td><asp:DropDownList ID="cbTriggerTypes" runat="server" AutoPostBack="true" CausesValidation="false" /></td></tr>
        <tr id="trTriggerErrors" runat="server" visible="false"><td>Error</td><td style="color: Red"><asp:Label ID="lblErrorText" runat="server" /></td></tr>
        <tr id="trLongRunningTrigger" runat="server" visible="false"><td></td><td>
            <asp:Label ID="lblHungTrigger" runat="server" Text="The trigger's process has been running for {0} minutes." />
            <asp:Button ID="btnTerminateTrigger" runat="server" Text="Terminate" CausesValidation="false" OnClick="btnTerminateTrigger_Click" /></td></tr>
        <tr><td></td><td><asp:CheckBox ID="cbActive" runat="server" Text="Active" Checked="true" /></td></tr>
        <tr><td></td><td><asp:CheckBox ID="chkReset" runat="server" Text="Reset the trigger" /> (last triggered: <asp:Label ID="lblLastTriggered" runat="server" Text="Never" />)</td></tr>
        <tr><td>When the project is queued</td><td><asp:DropDownList ID="DropDownListQueueingBehaviour" runat="server" /></td></tr>
        <tr><td>Polling interval</td><td><asp:TextBox ID="TextBoxPollingInterval" runat="server" Columns="6" />
            <asp:Label ID="LabelPollingIntervalHint" runat="server" CssClass="hint" Text="milliseconds; empty or 0 uses the project's interval." /></td></tr>
        <tr id="trTriggerDelay" runat="server"><td>Delay</td><td><asp:TextBox ID="txtDelay" runat="server" Columns="6" /> seconds
            <asp:RegularExpressionValidator ID="validateDelay" runat="server" ControlToValidate="txtDelay" ValidationExpression="\d+" Display="Dynamic" ErrorMessage="Enter a whole number of seconds." /></td></tr>
        <tr><td>Comparison time offset</td><td><asp:TextBox ID="TextBoxComparisonTimeOffset" runat="server" Columns="6" /> minutes
            <asp:RegularExpressionValidator ID="RegularExpressionValidatorComparisonTimeOffset" runat="server" ControlToValidate="TextBoxComparisonTimeOffset" ValidationExpression="-?\d+" Display="Dynamic" ErrorMessage="Enter a whole number of minutes." /></td></tr>
        <tr id="trTriggerTimeout" runat="server" visible="false"><td>Timeout</td><td><asp:TextBox ID="TextBoxProcessTimeout" runat="server" Columns="6" /> minutes
            <asp:RegularExpressionValidator ID="RegularExpressionValidatorProcessTimeout" runat="server" ControlToValidate="TextBoxProcessTimeout" ValidationExpression="\d+" Display="Dynamic" ErrorMessage="Enter a whole number of minutes." /></td></tr>
        <tr id="rowMapNetworkShare" runat="server"><td>Network share</td><td>
            <asp:DropDownList ID="DropDownListDrive" runat="server" /> <asp:TextBox ID="TextBoxShare" runat="server" />
            User <asp:TextBox ID="TextBoxMappingUsername" runat="server" /> Password <asp:TextBox ID="TextBoxMappingPassword" runat="server" TextMode="Password" /></td></tr>
    </table>
    <h2>Trigger variables</h2>
    <uc:InlineVariableEditor ID="edtTriggerVariables" runat="server" DisablePrompts="true" AddPermission="ModifyTriggers" EditPermission="ModifyTriggers" DeletePermission="ModifyTriggers"
        DisabledText="Variables can be set once the trigger is added." EnabledText="Values set for the project's variables when this trigger starts it:"
        OnGetVariablesToSet="edtTriggerVariables_ReadVariables" OnVariableModify="edtTriggerVariables_VariableModify" OnVariableCreate="edtTriggerVariables_VariableCreate" OnVariableDelete="edtTriggerVariables_VariableDelete" />
    <h2>Settings</h2>
    <asp:PlaceHolder ID="PlaceHolder1" runat="server" />
    <asp:PlaceHolder ID="placeholderExcludeFiles" runat="server" />
    <table id="tblNotes" runat="server">
        <tr><td><asp:PlaceHolder ID="placeholderNotes" runat="server" /></td></tr>
    </table>
    <p><asp:Label ID="lblError" runat="server" ForeColor="Red" EnableViewState="false" /></p>
    <asp:Button ID="btnSave" runat="server" Text="Save" OnClick="btnSave_Click" />
    <asp:Button ID="btnCancel" runat="server" Text="Cancel" CausesValidation="false" OnClick="btnCancel_Click" />
</asp:Content>
