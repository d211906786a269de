<%@ Page Language="C#" MasterPageFile="~/MasterPage.Master" AutoEventWireup="true" Inherits="SolviRia.FinalBuilderServer.Web.UserRoleEdit" Title="FinalBuilder Server - User Role" %>
<asp:Content ContentPlaceHolderID="ContentPlaceHolderMain" runat="server">
    <h1><asp:Label ID="LabelTitle" runat="server" Text="Edit Role For User" /></h1>
    <table>
        <tr>
            <td>Role:</td>
            <td>
                <asp:DropDownList ID="cmbRoles" runat="server" AutoPostBack="true" />
                <asp:Label ID="lblNoRoles" runat="server" Visible="false" Text="The user already has every role." />
                <asp:RequiredFieldValidator ID="validateRoleName" runat="server" ControlToValidate="cmbRoles" ErrorMessage="Choose a role." Display="Dynamic" />
            </td>
        </tr>
        <tr id="trRoleDescription" runat="server">
            <td>Description:</td>
            <td><asp:Label ID="lblRoleDescription" runat="server" /></td>
        </tr>
        <tr>
            <td>Servers:</td>
            <td>
                <asp:RadioButton ID="rbAllServers" runat="server" GroupName="Servers" Text="All servers" Checked="true" AutoPostBack="true" /><br />
                <asp:RadioButton ID="rbTheseServers" runat="server" GroupName="Servers" Text="These servers:" AutoPostBack="true" /><br />
                <asp:CheckBoxList ID="chkLstServers" runat="server" />
                <asp:TextBox ID="txtServerList" runat="server" TextMode="MultiLine" Rows="4" /> (one server name a line)
            </td>
        </tr>
    </table>
    <asp:Button ID="ButtonSave" runat="server" Text="OK" OnClick="ButtonSave_Click" />
    <asp:Button ID="ButtonCancel" runat="server" Text="Cancel" OnClick="ButtonCancel_Click" CausesValidation="false" />
</asp:Content>
