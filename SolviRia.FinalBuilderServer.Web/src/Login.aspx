<%@ Page Language="C#" MasterPageFile="~/MasterPage.Master" AutoEventWireup="true" Inherits="SolviRia.FinalBuilderServer.Web.LoginPage" Title="Log On" %>
<asp:Content ContentPlaceHolderID="ContentPlaceHolderMain" runat="server">
    <h1>Log On</h1>
    <fbs:FBSLogin ID="LoginControl" runat="server" PasswordRecoveryText="Forgot your password?" PasswordRecoveryUrl="~/PasswordReminder.aspx" />
    <asp:Label ID="LabelDefaultUser" runat="server" Visible="false" Text='The default user is "admin" with the password "admin". Please change the password after logging on.' />
</asp:Content>
