<%@ Page Language="C#" MasterPageFile="~/MasterPage.Master" AutoEventWireup="true" Inherits="SolviRia.FinalBuilderServer.Web.About" Title="FinalBuilder Server - About" %>
<asp:Content ContentPlaceHolderID="ContentPlaceHolderMain" runat="server">
    <h1>About</h1>
    <table>
        <tr><td>Product:</td><td><asp:Label ID="LabelProductName" runat="server" Text="FinalBuilder Server" /></td></tr>
        <tr><td>Version:</td><td><asp:Label ID="LabelVersion" runat="server" /></td></tr>
        <tr><td>Web server:</td><td><asp:Label ID="LabelServer" runat="server" /></td></tr>
        <tr id="rowLicensedTo" runat="server"><td>Licensed to:</td><td><asp:Label ID="LabelLicenseTo" runat="server" /></td></tr>
    </table>
    <asp:Panel ID="PanelLicenseAgreement" runat="server" Visible="false">
        <asp:Label ID="LabelLicenseAgreement" runat="server" />
    </asp:Panel>
    <asp:HyperLink ID="HyperLinkFamFamFam" runat="server" Visible="false" />
    <asp:Button ID="ButtonReturn" runat="server" Text="Return" OnClick="ButtonReturn_Click" />
</asp:Content>
