<%@ Control Language="C#" AutoEventWireup="true" Inherits="SolviRia.FinalBuilderServer.Web.UserControls.Metrics.MetricCategoryControl" %>
<%@ Register TagPrefix="uc" TagName="GraphingHost" Src="~/amChart/GraphingHostControl.ascx" %>
<h2><asp:Label ID="LabelCategoryName" runat="server" />
    <asp:ImageButton ID="ImageButtonSettings" runat="server" ImageUrl="~/Images/Edit.gif" AlternateText="Settings" />
    <asp:ImageButton ID="ImageButtonSave" runat="server" ImageUrl="~/Images/Save.gif" AlternateText="Save graph" /></h2>
<fbs:PopupPanel ID="PopupPanelGraphSettings" runat="server" CssClass="popup" TriggerControl="ImageButtonSettings" CloseControl="HyperLinkPopupPanelClose" CancelTriggerOnClick="true" CancelCloseOnClick="true">
    <asp:Image ID="ImageGraphSettings" runat="server" ImageUrl="~/Images/Edit.gif" />
    <asp:Label ID="LabelGraphSettings" runat="server" Text="Graph settings" />
    <asp:HyperLink ID="HyperLinkPopupPanelClose" runat="server" NavigateUrl="#"><asp:Image ID="ImagePopupPanelClose" runat="server" ImageUrl="~/Images/Close.gif" AlternateText="Close" /></asp:HyperLink>
    <div><asp:CheckBox ID="CheckBoxEnableHorizontalGridLines" runat="server" Text="Horizontal grid lines" /></div>
    <div><asp:CheckBox ID="CheckBoxEnableVerticalGridLines" runat="server" Text="Vertical grid lines" /></div>
    <asp:LinkButton ID="LinkButtonDefault" runat="server" Text="Make these my default" OnClick="LinkButtonDefault_Click" />
</fbs:PopupPanel>
<uc:GraphingHost ID="GraphCategory" runat="server" GraphWidth="100%" GraphHeight="400" />
