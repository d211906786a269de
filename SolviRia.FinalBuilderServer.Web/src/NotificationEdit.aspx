<%@ Page Language="C#" MasterPageFile="~/MasterPage.Master" AutoEventWireup="true" Inherits="SolviRia.FinalBuilderServer.Web.NotificationEdit" Title="FinalBuilder Server - Edit Project Notification" %>
<asp:Content ContentPlaceHolderID="ContentPlaceHolderMain" runat="server">
    <h1><asp:Label ID="LabelTitle" runat="server" Text="Edit Project Notification" /></h1>
    <table>
        <tr><td><asp:Label ID="LabelUser" runat="server" Text="User" /></td><td><asp:DropDownList ID="DropDownListUsers" runat="server" DataTextField="Username" DataValueField="Username" /></td></tr>
        <tr><td><asp:Label ID="LabelNotifiedOn" runat="server" Text="Alert on" /></td><td><asp:CheckBoxList ID="CheckBoxListType" runat="server" DataTextField="Text" DataValueField="Value" /></td></tr>
    </table>
    <p><asp:Label ID="LabelNotes" runat="server" CssClass="hint" Text="Alerts are sent by e-mail to the user's address." /></p>
    <asp:Button ID="ButtonSave" runat="server" Text="Save" OnClick="ButtonSave_Click" />
    <asp:Button ID="ButtonCancel" runat="server" Text="Cancel" CausesValidation="false" OnClick="ButtonCancel_Click" />
</asp:Content>
