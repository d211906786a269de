<%@ Page Language="C#" MasterPageFile="~/MasterPage.Master" AutoEventWireup="true" Inherits="SolviRia.FinalBuilderServer.Web.VariableEdit" Title="FinalBuilder Server - Set Variable" %>
<asp:Content ContentPlaceHolderID="ContentPlaceHolderMain" runat="server">
    <h1>Set Variable</h1>
    <table>
        <tr><td>Variable</td><td><asp:DropDownList ID="DropDownListVariables" runat="server" DataTextField="Name" DataValueField="Name" AutoPostBack="true" CausesValidation="false" OnSelectedIndexChanged="DropDownListVariables_SelectedIndexChanged" />
            <asp:RequiredFieldValidator ID="RequiredFieldValidatorVariables" runat="server" ControlToValidate="DropDownListVariables" Display="Dynamic" ErrorMessage="Choose a variable." />
            <asp:Label ID="LabelVariablesHint" runat="server" CssClass="hint" Text="A variable of the project file." /></td></tr>
        <tr><td>Comment</td><td><asp:Label ID="LabelComment" runat="server" /></td></tr>
        <tr><td>Default value</td><td><asp:Label ID="LabelDefaultValue" runat="server" /></td></tr>
        <tr><td>Persistent</td><td><asp:Label ID="LabelPersistent" runat="server" /></td></tr>
        <tr><td>Environment</td><td><asp:Label ID="LabelEnvironment" runat="server" /></td></tr>
        <tr><td>Value</td><td><asp:TextBox ID="TextBoxValue" runat="server" Columns="50" /></td></tr>
        <tr><td></td><td><asp:CheckBox ID="CheckBoxSpecialType" runat="server" Text="Special value:" />
            <asp:DropDownList ID="DropDownSpecialTypes" runat="server" /></td></tr>
        <tr><td></td><td><asp:CheckBox ID="CheckBoxActive" runat="server" Text="Active" Checked="true" /></td></tr>
        <tr id="RowPrompt" runat="server"><td></td><td><asp:CheckBox ID="CheckBoxPrompt" runat="server" Text="Prompt for the value when the project is started" /></td></tr>
        <tr id="RowPromptType" runat="server" style="display: none"><td>Prompt type</td><td>
            <asp:DropDownList ID="DropDownListPromptType" runat="server">
                <asp:ListItem Value="0" Text="Text" />
                <asp:ListItem Value="1" Text="Memo" />
                <asp:ListItem Value="2" Text="Drop Down List" />
                <asp:ListItem Value="3" Text="Check Box" />
                <asp:ListItem Value="4" Text="Password" />
                <asp:ListItem Value="5" Text="Check Box List" />
            </asp:DropDownList></td></tr>
        <tr id="RowAvailableValues" runat="server" style="display: none"><td>Values</td><td>
            <asp:TextBox ID="TextBoxAvailableValues" runat="server" TextMode="MultiLine" Rows="5" Columns="40" />
            <asp:Label ID="LabelAvailableValues" runat="server" CssClass="hint" Text="One value a line." /></td></tr>
    </table>
    <p><asp:Label ID="LabelMacroWarning" runat="server" Visible="false" ForeColor="Red" Text="This variable is a macro: the value set here is not used." />
    <asp:Label ID="LabelPersistentWarning" runat="server" Visible="false" ForeColor="Red" Text="This variable is persistent: the value set here replaces the stored one." /></p>
    <asp:Label ID="LabelError" runat="server" ForeColor="Red" />
    <p><asp:Label ID="LabelNotes" runat="server" CssClass="hint" Text="The value is given to the project each time it runs." /></p>
    <asp:Button ID="ButtonSave" runat="server" Text="OK" OnClick="ButtonSave_Click" />
    <asp:Button ID="ButtonCancel" runat="server" Text="Cancel" CausesValidation="false" OnClick="ButtonCancel_Click" />
</asp:Content>
