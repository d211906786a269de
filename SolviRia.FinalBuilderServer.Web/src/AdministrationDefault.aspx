<%@ Page Language="C#" MasterPageFile="~/MasterPage.Master" AutoEventWireup="true" Inherits="SolviRia.FinalBuilderServer.Web.AdministrationDefault" Title="FinalBuilder Server - Administration" %>
<%@ Register TagPrefix="uc" TagName="ServerUpdateControl" Src="~/UserControls/ucServerUpdateControl.ascx" %>
<asp:Content ContentPlaceHolderID="ContentPlaceHolderMain" runat="server">
    <h1>Administration</h1>
    <asp:Panel ID="PanelAbout" runat="server">
        <asp:HyperLink ID="HyperLinkAboutImage" runat="server" NavigateUrl="~/About.aspx"><asp:Image ID="ImageAbout" runat="server" ImageUrl="~/Images/Help.gif" /></asp:HyperLink>
        <asp:HyperLink ID="HyperLinkAbout" runat="server" NavigateUrl="~/About.aspx" Text="About" />
        <asp:Label ID="LabelAbout" runat="server" Text="Version, server and licensees." />
    </asp:Panel>
    <asp:Panel ID="PanelNotificationApplication" runat="server">
        <asp:HyperLink ID="HyperLinkNotificationApplicationImage" runat="server"><asp:Image ID="ImageNotificationApplication" runat="server" ImageUrl="~/Images/Rss.gif" /></asp:HyperLink>
        <asp:HyperLink ID="HyperLinkNotificationApplication" runat="server" Text="Notification Application" />
        <asp:Label ID="LabelNotificationApplicationHint" runat="server" Text="The tray notifier shows project status on the desktop; add this site's address to it." />
    </asp:Panel>
    <asp:Panel ID="PanelUpdate" runat="server">
        <uc:ServerUpdateControl ID="ServerUpdateControlMain" runat="server" />
        <asp:Label ID="LabelUpdates" runat="server" Text="Checks whether a newer version of the server is available." />
    </asp:Panel>
    <fbs:SecurePanel ID="SecurePanelBuildServerConfiguration" runat="server" Permissions="ConfigureSMTP,ConfigureAppearance,ConfigureGlobalProjectSettings,ConfigureGlobalNotificationTemplates,ViewOrClearApplicationLog,SuspendProjects,ResumeSuspendedProjects,ViewProjects">
        <h2>Build Server</h2>
        <fbs:SecurePanel ID="SecurePanelConfigurationLink" runat="server" Permissions="ConfigureSMTP,ConfigureAppearance,ConfigureGlobalProjectSettings">
            <asp:HyperLink ID="HyperLinkConfigurationImage" runat="server" NavigateUrl="~/Configuration.aspx"><asp:Image ID="ImageConfiguration" runat="server" ImageUrl="~/Images/Edit.gif" /></asp:HyperLink>
            <asp:HyperLink ID="HyperLinkConfiguration" runat="server" NavigateUrl="~/Configuration.aspx" Text="Configuration" />
            <asp:Label ID="LabelConfiguration" runat="server" Text="E-mail server, appearance and global project settings." />
        </fbs:SecurePanel>
        <fbs:SecurePanel ID="SecurePanelGlobalTemplates" runat="server" Permissions="ConfigureGlobalNotificationTemplates">
            <asp:HyperLink ID="HyperLinkGlobalTemplatesImage" runat="server" NavigateUrl="~/GlobalTemplates.aspx"><asp:Image ID="ImageGlobalTemplates" runat="server" ImageUrl="~/Images/Email.gif" /></asp:HyperLink>
            <asp:HyperLink ID="HyperLinkGlobalTemplates" runat="server" NavigateUrl="~/GlobalTemplates.aspx" Text="Notification Templates" />
            <asp:Label ID="LabelGlobalTemplates" runat="server" Text="The e-mail templates used by every project." />
        </fbs:SecurePanel>
        <fbs:SecurePanel ID="SecurePanelApplicationLogLink" runat="server" Permissions="ViewOrClearApplicationLog">
            <asp:HyperLink ID="HyperLinkApplicationLogImage" runat="server" NavigateUrl="~/ApplicationLog.aspx"><asp:Image ID="ImageApplicationLog" runat="server" ImageUrl="~/Images/View.gif" /></asp:HyperLink>
            <asp:HyperLink ID="HyperLinkApplicationLog" runat="server" NavigateUrl="~/ApplicationLog.aspx" Text="Application Log" />
            <asp:Label ID="LabelApplicationLog" runat="server" Text="The server's log and diagnostic logging." />
        </fbs:SecurePanel>
        <asp:Panel ID="PanelBuildQueue" runat="server">
            <asp:HyperLink ID="HyperLinkBuildQueueImage" runat="server"><asp:Image ID="ImageBuildQueue" runat="server" ImageUrl="~/Images/ProjectQueued.gif" /></asp:HyperLink>
            <asp:HyperLink ID="HyperLinkBuildQueue" runat="server" Text="Build Queue" />
            <asp:Label ID="LabelBuildQueue" runat="server" Text="Builds waiting to run." />
        </asp:Panel>
        <fbs:SecurePanel ID="SecurePanelSuspend" runat="server" Permissions="SuspendProjects">
            <asp:Image ID="ImageSuspend" runat="server" ImageUrl="~/Images/ProjectSuspend.gif" />
            <asp:LinkButton ID="LinkButtonSuspend" runat="server" Text="Suspend All Projects" />
            <asp:Label ID="LabelSuspend" runat="server" Text="No project starts while suspended." />
        </fbs:SecurePanel>
        <fbs:PopupPanel ID="PopupPanelSuspend" runat="server" CssClass="popup" TriggerControl="LinkButtonSuspend" CancelTriggerOnClick="true" CloseControl="HyperLinkPopupPanelClose" CancelCloseOnClick="true" CloseOtherPopups="true">
            <asp:Image ID="ImageSuspendProject" runat="server" ImageUrl="~/Images/ProjectSuspend.gif" />
            <asp:Label ID="LabelSuspendProject" runat="server" Text="Suspend all projects" />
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
            <asp:LinkButton ID="LinkButton1" runat="server" Text="Suspend" OnClick="LinkButtonSuspend_Click" />
        </fbs:PopupPanel>
        <fbs:SecurePanel ID="SecurePanelResume" runat="server" Permissions="ResumeSuspendedProjects">
            <asp:Image ID="ImageResume" runat="server" ImageUrl="~/Images/ProjectStart.gif" />
            <asp:LinkButton ID="LinkButtonResume" runat="server" Text="Resume All Projects" OnClick="LinkButtonResume_Click" />
            <asp:Label ID="LabelResume" runat="server" Text="Every project is suspended." />
        </fbs:SecurePanel>
    </fbs:SecurePanel>
    <fbs:SecurePanel ID="SecurePanelAdministrationsLinks" runat="server" Permissions="CreateUsers,ModifyUsers,DeleteUsers,CreateRoles,ModifyRoles,AssignRoles,ViewLicenses">
        <h2>Users and Licenses</h2>
        <fbs:SecurePanel ID="SecurePanelUsersLink" runat="server" Permissions="CreateUsers,ModifyUsers,DeleteUsers">
            <asp:HyperLink ID="HyperLinkUsersImage" runat="server" NavigateUrl="~/Users.aspx"><asp:Image ID="ImageUsers" runat="server" ImageUrl="~/Images/User.gif" /></asp:HyperLink>
            <asp:HyperLink ID="HyperLinkUsers" runat="server" NavigateUrl="~/Users.aspx" Text="Users" />
            <asp:Label ID="LabelUsersHint" runat="server" Text="Create users." />
        </fbs:SecurePanel>
        <fbs:SecurePanel ID="SecurePanelSecurityLink" runat="server" Permissions="AssignRoles,CreateRoles,ModifyRoles">
            <asp:HyperLink ID="HyperLinkSecurityImage" runat="server" NavigateUrl="~/Roles.aspx"><asp:Image ID="ImageSecurity" runat="server" ImageUrl="~/Images/Roles.gif" /></asp:HyperLink>
            <asp:HyperLink ID="HyperLinkSecurity" runat="server" NavigateUrl="~/Roles.aspx" Text="Roles" />
            <asp:Label ID="LabelSecurityHint" runat="server" Text="Create roles." />
        </fbs:SecurePanel>
        <fbs:SecurePanel ID="SecurePanelLicensesLink" runat="server" Permissions="ViewLicenses">
            <asp:HyperLink ID="HyperLinkLicensesImage" runat="server" NavigateUrl="~/ManageLicenses.aspx"><asp:Image ID="ImageLicenses" runat="server" ImageUrl="~/Images/Licenses.gif" /></asp:HyperLink>
            <asp:HyperLink ID="HyperLinkLicenses" runat="server" NavigateUrl="~/ManageLicenses.aspx" Text="Licenses" />
            <asp:Label ID="LabelManageLicenses" runat="server" Text="View the current licenses." />
        </fbs:SecurePanel>
    </fbs:SecurePanel>
</asp:Content>
