<%@ Page Language="C#" MasterPageFile="~/MasterPage.Master" AutoEventWireup="true" Inherits="SolviRia.FinalBuilderServer.Web.Metrics" Title="FinalBuilder Server - Metrics" %>
<asp:Content ContentPlaceHolderID="ContentPlaceHolderMain" runat="server">
    <h1>Metrics of <asp:Label ID="LabelProjectName" runat="server" /></h1>
    Showing <asp:HyperLink ID="HyperlinkBuilds" runat="server" NavigateUrl="#" />
    <fbs:PopupPanel ID="PopupPanelBuilds" runat="server" CssClass="popup" TriggerControl="HyperlinkBuilds" CloseControl="HyperLinkPopupPanelClose" CancelTriggerOnClick="true" CancelCloseOnClick="true">
        <asp:Label ID="LabelBuildsPopup" runat="server" Text="Builds to show" />
        <asp:HyperLink ID="HyperLinkPopupPanelClose" runat="server" NavigateUrl="#"><asp:Image ID="ImagePopupPanelClose" runat="server" ImageUrl="~/Images/Close.gif" AlternateText="Close" /></asp:HyperLink>
        <div>From <asp:TextBox ID="TextBoxFromBuild" runat="server" />
            <asp:ImageButton ID="ImageButtonFromCalendar" runat="server" ImageUrl="~/Images/Spacer.gif" AlternateText="Calendar" OnClientClick="return false;" />
            <ajaxToolkit:CalendarExtender ID="CalendarExtenderFromBuild" runat="server" TargetControlID="TextBoxFromBuild" Format="MMMM d, yyyy" /></div>
        <div>To <asp:TextBox ID="TextBoxToBuild" runat="server" />
            <asp:ImageButton ID="ImageButtonToCalendar" runat="server" ImageUrl="~/Images/Spacer.gif" AlternateText="Calendar" OnClientClick="return false;" />
            <ajaxToolkit:CalendarExtender ID="CalendarExtenderToBuild" runat="server" TargetControlID="TextBoxToBuild" Format="MMMM d, yyyy" /></div>
        <div><asp:CheckBox ID="CheckBoxShowFailed" runat="server" Text="Include failed builds" /></div>
        <asp:LinkButton ID="LinkButtonShowBuilds" runat="server" Text="Show" OnClick="LinkButtonShowBuilds_Click" />
    </fbs:PopupPanel>
    <asp:PlaceHolder ID="PlaceholderCategories" runat="server" />
    <asp:Panel ID="PanelNoMetrics" runat="server">This project's builds have logged no metrics.</asp:Panel>
</asp:Content>
