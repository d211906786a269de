<%@ Page Language="C#" MasterPageFile="~/MasterPage.Master" AutoEventWireup="true" Inherits="SolviRia.FinalBuilderServer.Web.UserPreferences" Title="FinalBuilder Server - Preferences" %>
<asp:Content ContentPlaceHolderID="ContentPlaceHolderMain" runat="server">
    <h1>Preferences</h1>
    <table>
        <tr>
            <td>Name:</td>
            <td>
                <asp:TextBox ID="TextBoxName" runat="server" />
                <asp:RequiredFieldValidator ID="RequiredFieldValidatorName" runat="server" ControlToValidate="TextBoxName" ErrorMessage="A name is required." Display="Dynamic" />
                <asp:Label ID="LabelName" runat="server" CssClass="HintText" Text="Your full name." />
            </td>
        </tr>
        <tr>
            <td>Email:</td>
            <td>
                <asp:TextBox ID="TextBoxEmail" runat="server" />
                <asp:RequiredFieldValidator ID="RequiredFieldValidatorEmail" runat="server" ControlToValidate="TextBoxEmail" ErrorMessage="An email address is required." Display="Dynamic" />
                <asp:RegularExpressionValidator ID="RegularExpressionValidatorEmail" runat="server" ControlToValidate="TextBoxEmail" ValidationExpression="[^@\s]+@[^@\s]+" ErrorMessage="The email address is not valid." Display="Dynamic" />
                <asp:Label ID="LabelEmailHint" runat="server" CssClass="HintText" Text="Notifications and password reminders go to this address." />
            </td>
        </tr>
        <tr>
            <td>Phone:</td>
            <td>
                <asp:TextBox ID="TextBoxPhoneNumber" runat="server" />
                <asp:Label ID="LabelPhoneHint" runat="server" CssClass="HintText" Text="Optional." />
            </td>
        </tr>
        <tr id="RowSetPassword" runat="server">
            <td>Password:</td>
            <td>
                <asp:CheckBox ID="CheckBoxResetPassword" runat="server" Text="Change my password" AutoPostBack="true" OnCheckedChanged="CheckBoxResetPassword_CheckedChanged" />
                <asp:Panel ID="PanelChangePassword" runat="server" Visible="false">
                    Current password: <asp:TextBox ID="TextBoxOldPassword" runat="server" TextMode="Password" />
                    <asp:RequiredFieldValidator ID="RequiredFieldValidatorOldPassword" runat="server" ControlToValidate="TextBoxOldPassword" ErrorMessage="Type your current password." Display="Dynamic" /><br />
                    New password: <asp:TextBox ID="TextBoxNewPassword" runat="server" TextMode="Password" />
                    <asp:RequiredFieldValidator ID="RequiredFieldValidatorNewPassword" runat="server" ControlToValidate="TextBoxNewPassword" ErrorMessage="A password is required." Display="Dynamic" /><br />
                    Repeat: <asp:TextBox ID="TextBoxPasswordRepeated" runat="server" TextMode="Password" />
                    <asp:CompareValidator ID="CompareValidatorPasswordRepeated" runat="server" ControlToValidate="TextBoxPasswordRepeated" ControlToCompare="TextBoxNewPassword" ErrorMessage="The passwords do not match." Display="Dynamic" />
                </asp:Panel>
            </td>
        </tr>
        <tr id="RowLanguage" runat="server" visible="false">
            <td>Language:</td>
            <td><asp:DropDownList ID="DropDownListLanguage" runat="server" /></td>
        </tr>
        <tr>
            <td>Formats:</td>
            <td>
                <asp:DropDownList ID="DropDownListFormat" runat="server" DataTextField="DisplayName" DataValueField="Name" />
                <asp:Label ID="LabelFormatHint" runat="server" CssClass="HintText" Text="How dates and numbers are shown to you." />
            </td>
        </tr>
        <tr>
            <td>Theme:</td>
            <td>
                <asp:DropDownList ID="DropDownListThemes" runat="server" />
                <asp:Label ID="LabelThemeHint" runat="server" CssClass="HintText" Text="The look of the site." />
            </td>
        </tr>
    </table>
    <h3><asp:Label ID="LabelNotes" runat="server" Text="Notes:" /></h3>
    <ul><li>The preferences are kept by the server and apply wherever you log on.</li></ul>
    <asp:Label ID="lblError" runat="server" ForeColor="Red" />
    <div>
        <asp:Button ID="ButtonSave" runat="server" Text="Save" OnClick="ButtonSave_Click" />
        <asp:Button ID="ButtonCancel" runat="server" Text="Cancel" OnClick="ButtonCancel_Click" CausesValidation="false" />
    </div>
</asp:Content>
