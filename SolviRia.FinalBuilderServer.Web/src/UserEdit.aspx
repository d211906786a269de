<%@ Page Language="C#" MasterPageFile="~/MasterPage.Master" AutoEventWireup="true" Inherits="SolviRia.FinalBuilderServer.Web.UserEdit" Title="FinalBuilder Server - Edit User" %>
<asp:Content ContentPlaceHolderID="ContentPlaceHolderMain" runat="server">
    <h1><asp:Label ID="LabelTitle" runat="server" Text="Edit User" /></h1>
    <table>
        <tr>
            <td>Authentication:</td>
            <td>
                <asp:DropDownList ID="DropDownListAuthentication" runat="server" AutoPostBack="true" OnSelectedIndexChanged="DropDownListAuthentication_SelectedIndexChanged">
                    <asp:ListItem Value="Standard" Text="Standard" />
                    <asp:ListItem Value="ActiveDirectory" Text="Active Directory" />
                </asp:DropDownList>
                <asp:Label ID="LabelAuthentication" runat="server" CssClass="HintText" Text="Standard users log on with a password kept by the server; Active Directory users with their domain password." />
            </td>
        </tr>
        <tr id="RowDomain" runat="server" visible="false">
            <td>Domain:</td>
            <td>
                <asp:DropDownList ID="DropDownListDomains" runat="server" />
                <asp:Label ID="LabelDomain" runat="server" CssClass="HintText" Text="The domain the user belongs to." />
            </td>
        </tr>
        <tr>
            <td>Username:</td>
            <td>
                <asp:Panel ID="PanelStandardUsername" runat="server">
                    <asp:TextBox ID="TextBoxUsername" runat="server" />
                    <asp:RequiredFieldValidator ID="RequiredFieldValidatorUsername" runat="server" ControlToValidate="TextBoxUsername" ErrorMessage="A username is required." Display="Dynamic" />
                </asp:Panel>
                <asp:Panel ID="PanelDomainUsername" runat="server" Visible="false">
                    <asp:TextBox ID="TextBoxDomainUser" runat="server" />
                    <asp:Button ID="ButtonSearch" runat="server" Text="Search" OnClick="ButtonSearch_Click" CausesValidation="false" /><br />
                    <asp:ListBox ID="ListBoxDomainUsers" runat="server" AutoPostBack="true" OnSelectedIndexChanged="ListBoxDomainUsers_SelectedIndexChanged" /><br />
                    <asp:Label ID="LabelDomainError" runat="server" Visible="false" />
                </asp:Panel>
            </td>
        </tr>
        <tr>
            <td>Name:</td>
            <td>
                <asp:TextBox ID="TextBoxName" runat="server" />
                <asp:RequiredFieldValidator ID="RequiredFieldValidatorName" runat="server" ControlToValidate="TextBoxName" ErrorMessage="A name is required." Display="Dynamic" />
                <asp:Label ID="LabelName" runat="server" CssClass="HintText" Text="The user's full name." />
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
            <td>Description:</td>
            <td>
                <asp:TextBox ID="TextBoxDescription" runat="server" />
                <asp:Label ID="LabelDescriptionHint" runat="server" CssClass="HintText" Text="Optional." />
            </td>
        </tr>
        <tr>
            <td>Phone:</td>
            <td><asp:TextBox ID="TextBoxPhoneNumber" runat="server" /></td>
        </tr>
        <tr>
            <td>Active:</td>
            <td>
                <asp:CheckBox ID="CheckBoxActive" runat="server" Checked="true" />
                <asp:Label ID="LabelActiveHint" runat="server" Visible="false" CssClass="HintText" Text="No further user can be active: every user license is in use." />
            </td>
        </tr>
        <tr id="RowPassword" runat="server">
            <td>Password:</td>
            <td>
                <asp:CheckBox ID="chkResetPassword" runat="server" Text="Reset the password" AutoPostBack="true" OnCheckedChanged="chkResetPassword_CheckedChanged" />
                <asp:Label ID="lblPasswordHelp" runat="server" CssClass="HintText" Text="Tick to give the user a new password." />
                <asp:Panel ID="PanelUpdatePassword" runat="server" Visible="false">
                    New password: <asp:TextBox ID="txtNewPassword" runat="server" TextMode="Password" />
                    <asp:RequiredFieldValidator ID="RequiredFieldValidator3" runat="server" ControlToValidate="txtNewPassword" ErrorMessage="A password is required." Display="Dynamic" /><br />
                    Repeat: <asp:TextBox ID="txtRepeatPassword" runat="server" TextMode="Password" />
                    <asp:RequiredFieldValidator ID="RequiredFieldValidator5" runat="server" ControlToValidate="txtRepeatPassword" ErrorMessage="Repeat the password." Display="Dynamic" />
                    <asp:CompareValidator ID="CompareValidatorPassword" runat="server" ControlToValidate="txtRepeatPassword" ControlToCompare="txtNewPassword" ErrorMessage="The passwords do not match." Display="Dynamic" />
                    <asp:Label ID="lblPasswordConfirm" runat="server" CssClass="HintText" Text="Type the password twice." />
                </asp:Panel>
            </td>
        </tr>
        <tr id="RowRoles" runat="server">
            <td>Roles:</td>
            <td>
                <asp:GridView ID="gvRoles" runat="server" AutoGenerateColumns="false" OnRowEditing="gvRoles_RowEditing" OnRowDeleting="gvRoles_RowDeleting" OnRowDataBound="gvRoles_RowDataBound">
                    <Columns>
                        <asp:TemplateField>
                            <ItemTemplate><asp:ImageButton ID="ImageButtonEditRole" runat="server" CommandName="Edit" ImageUrl="~/Images/Edit.gif" AlternateText="Edit" CausesValidation="false" /></ItemTemplate>
                        </asp:TemplateField>
                        <asp:TemplateField>
                            <ItemTemplate><asp:ImageButton ID="ImageButtonDeleteRole" runat="server" CommandName="Delete" ImageUrl="~/Images/Delete.gif" AlternateText="Remove" CausesValidation="false" /></ItemTemplate>
                        </asp:TemplateField>
                        <asp:BoundField HeaderText="Role" DataField="RoleName" />
                        <asp:TemplateField HeaderText="Servers">
                            <ItemTemplate>
                                <asp:Label ID="lblAllServers" runat="server" Text="All servers" />
                                <asp:Label ID="lblServerNames" runat="server" />
                            </ItemTemplate>
                        </asp:TemplateField>
                    </Columns>
                </asp:GridView>
                <fbs:SecureImageButton ID="simbAddRole" runat="server" ImageUrl="~/Images/Add.gif" OnClick="slbAddRole_Click" CausesValidation="false" Permissions="AssignRoles" />
                <fbs:SecureLinkButton ID="slbAddRole" runat="server" Text="Add Role" OnClick="slbAddRole_Click" CausesValidation="false" Permissions="AssignRoles" />
                <asp:CustomValidator ID="validateAdministrator" runat="server" OnServerValidate="validateAdministrator_ServerValidate" ErrorMessage="At least one active user must keep the Administrator role for all servers." Display="Dynamic" />
            </td>
        </tr>
    </table>
    <asp:Label ID="lblError" runat="server" ForeColor="Red" />
    <asp:Label ID="lblWarning" runat="server" Visible="false" ForeColor="Red" Text="The roles have changed: save the user to keep the changes." />
    <div>
        <asp:Button ID="ButtonSave" runat="server" Text="Save" OnClick="ButtonSave_Click" />
        <asp:Button ID="ButtonCancel" runat="server" Text="Cancel" OnClick="ButtonCancel_Click" CausesValidation="false" />
    </div>
</asp:Content>
