<%@ Control Language="C#" AutoEventWireup="true" Inherits="SolviRia.FinalBuilderServer.Web.UserControls.ucProjectFilterControl" %>
<asp:DropDownList ID="DropDownListFilters" runat="server" AutoPostBack="true" DataTextField="Name" DataValueField="Name" />
<asp:DropDownList ID="DropDownListComparableValue" runat="server" AutoPostBack="true" OnSelectedIndexChanged="DropDownListComparableValue_SelectedIndexChanged" />
