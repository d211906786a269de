<%@ Page Language="C#" MasterPageFile="~/MasterPage.Master" AutoEventWireup="true" Inherits="SolviRia.FinalBuilderServer.Web.ConditionEdit" Title="FinalBuilder Server - Edit Condition" %>
<asp:Content ContentPlaceHolderID="ContentPlaceHolderMain" runat="server">
    <h1>Condition</h1>
    <table>
        <tr><td>Name</td><td><asp:TextBox ID="TextBoxName" runat="server" Columns="50" />
            <asp:RequiredFieldValidator ID="RequiredFieldValidatorName" runat="server" ControlToValidate="TextBoxName" Display="Dynamic" ErrorMessage="A condition name is required." />
            <asp:Label ID="LabelNameHint" runat="server" CssClass="hint" /></td></tr>
        <tr><td>Description</td><td><asp:TextBox ID="TextBoxDescription" runat="server" Columns="50" />
            <asp:Label ID="LabelDescriptionHint" runat="server" CssClass="hint" /></td></tr>
        <tr><td>Type</td><td><asp:DropDownList ID="DropDownListType" runat="server" AutoPostBack="true" CausesValidation="false" />
            <asp:Label ID="LabelTypeHint" runat="server" CssClass="hint" /></td></tr>
        <tr><td></td><td><asp:CheckBox ID="CheckBoxActive" runat="server" Text="Active" Checked="true" />
            <asp:Label ID="LabelActiveHint" runat="server" CssClass="hint" /></td></tr>
    </table>
    <asp:Panel ID="PanelIncludedTriggers" runat="server">
        <h2>Applies to</h2>
        <input type="radio" id="RadioButtonAllTriggers" runat="server" name="Scope" checked="true" /> <asp:Label ID="LabelAllTriggers" runat="server" Text="Builds started by any trigger" /><br />
        <input type="radio" id="RadioButtonAllTriggersAndUsers" runat="server" name="Scope" /> <asp:Label ID="LabelAllTriggersAndUsers" runat="server" Text="Builds started by any trigger or user" /><br />
        <input type="radio" id="RadioButtonSelectedTriggers" runat="server" name="Scope" /> <asp:Label ID="LabelSelectedTriggers" runat="server" Text="Builds started by these triggers:" />
        <asp:Panel ID="PanelSelectedTriggers" runat="server">
            <asp:ListBox ID="ListBoxTriggers" runat="server" SelectionMode="Multiple" DataTextField="Name" DataValueField="TriggerID" />
            <asp:Label ID="LabelSelectTriggers" runat="server" CssClass="hint" Text="Hold Ctrl to choose several." />
        </asp:Panel>
    </asp:Panel>
    <h2>Condition</h2>
    <asp:PlaceHolder ID="PlaceHolderConditionControl" runat="server" />
    <asp:Panel ID="PanelConditionAction" runat="server">
        <h2>When the condition is not met</h2>
        <input type="radio" id="RadioButtonIgnore" runat="server" name="Action" checked="true" /> <asp:Label ID="LabelRadioButtonIgnore" runat="server" Text="Discard the build" /><br />
        <input type="radio" id="RadioButtonPostpone" runat="server" name="Action" /> <asp:Label ID="LabelRadioButtonPostpone" runat="server" Text="Queue the build" />
        <span id="SpanPostponeBuild" runat="server"><asp:Label ID="LabelPostponeBuild" runat="server" Text="for at most" />
            <asp:TextBox ID="TextBoxDelay" runat="server" Columns="4" />
            <asp:DropDownList ID="DropDownListUnits" runat="server"><asp:ListItem Text="Minutes" /><asp:ListItem Text="Hours" /><asp:ListItem Text="Days" /></asp:DropDownList>
            <asp:RangeValidator ID="RangeValidatorDelay" runat="server" ControlToValidate="TextBoxDelay" Type="Integer" MinimumValue="1" MaximumValue="999999" Display="Dynamic" ErrorMessage="Enter a whole number." />
            <asp:RequiredFieldValidator ID="RequiredFieldValidatorDelay" runat="server" ControlToValidate="TextBoxDelay" Display="Dynamic" ErrorMessage="Enter how long to queue the build." /></span>
    </asp:Panel>
    <p><asp:Label ID="LabelError" runat="server" ForeColor="Red" EnableViewState="false" /></p>
    <asp:Button ID="ButtonSave" runat="server" Text="Save" OnClick="ButtonSave_Click" />
    <asp:Button ID="ButtonCancel" runat="server" Text="Cancel" CausesValidation="false" OnClick="ButtonCancel_Click" />
</asp:Content>
