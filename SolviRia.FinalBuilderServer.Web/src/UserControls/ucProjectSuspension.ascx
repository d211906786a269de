<%@ Control Language="C#" AutoEventWireup="true" Inherits="SolviRia.FinalBuilderServer.Web.UserControls.ucProjectSuspension" %>
<asp:Label ID="LabelIsSuspended" runat="server" />
<fbs:SecureSection ID="SecureSectionSuspended" runat="server">
    (<asp:LinkButton ID="LinkButtonToggleSuspension" runat="server" OnClick="LinkButtonToggleSuspension_Click" />)
</fbs:SecureSection>
<fbs:PopupPanel ID="PopupPanelSuspend" runat="server" CssClass="popup" TriggerControl="LinkButtonToggleSuspension" CancelTriggerOnClick="true" CloseControl="HyperLinkPopupPanelClose" CancelCloseOnClick="true" CloseOtherPopups="true">
    <asp:Image ID="ImageSuspendProject" runat="server" ImageUrl="~/Images/ProjectSuspend.gif" />
    <asp:Label ID="LabelSuspendProject" runat="server" Text="Suspend the project" />
    <asp:HyperLink ID="HyperLinkPopupPanelClose" runat="server" NavigateUrl="#"><asp:Image ID="ImagePopupPanelClose" runat="server" ImageUrl="~/Images/Close.gif" AlternateText="Close" /></asp:HyperLink>
    <div>
        For <asp:TextBox ID="TextBoxSuspendFor" runat="server" Columns="4" Text="1" />
        <asp:DropDownList ID="DropDownListUnits" runat="server">
            <asp:ListItem Text="Minutes" />
            <asp:ListItem Text="Hours" Selected="True" />
            <asp:ListItem Text="Days" />
        </asp:DropDownList>
    </div>
    <div>Reason: <asp:TextBox ID="TextBoxReason" runat="server" /></div>
    <asp:Label ID="LabelSuspendError" runat="server" ForeColor="Red" />
    <asp:ImageButton ID="ImageButtonSuspend" runat="server" ImageUrl="~/Images/ProjectSuspend.gif" OnClick="LinkButtonSuspend_Click" />
    <asp:LinkButton ID="LinkButtonSuspend" runat="server" Text="Suspend" OnClick="LinkButtonSuspend_Click" />
</fbs:PopupPanel>
