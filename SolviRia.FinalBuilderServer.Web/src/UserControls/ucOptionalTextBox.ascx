<%@ Control Language="C#" AutoEventWireup="true" Inherits="SolviRia.FinalBuilderServer.Web.UserControls.ucOptionalTextBox" %>
<input id="CheckBoxVisible" runat="server" type="checkbox" />
<asp:Label ID="LabelCheckBoxText" runat="server" />
<asp:TextBox ID="TextBoxValue" runat="server" />
