<%@ Page Language="C#" MasterPageFile="~/MasterPage.Master" AutoEventWireup="true" Inherits="SolviRia.FinalBuilderServer.Web.PasswordReminder" Title="FinalBuilder Server - Password Reminder" %>
<asp:Content ContentPlaceHolderID="ContentPlaceHolderMain" runat="server">
    <h1>Password Reminder</h1>
    <asp:Label ID="LabelForgotPassword" runat="server" Text="Type your username: the password is sent to your email address." />
    <div>
        Username: <asp:TextBox ID="TextBoxUsername" runat="server" />
        <asp:Button ID="ButtonSubmit" runat="server" Text="Send" OnClick="ButtonSubmit_Click" />
    </div>
    <asp:Label ID="LabelError" runat="server" />
</asp:Content>
