<%@ Page Language="C#" MasterPageFile="~/MasterPage.Master" AutoEventWireup="true" Inherits="SolviRia.FinalBuilderServer.Web.RoleEdit" Title="FinalBuilder Server - Edit Role" %>
<%@ Register TagPrefix="uc" TagName="PermissionGroup" Src="~/UserControls/ucPermissionGroup.ascx" %>
<asp:Content ContentPlaceHolderID="ContentPlaceHolderMain" runat="server">
    <h1>Role</h1>
    <table>
        <tr>
            <td><asp:Label ID="LabelName" runat="server" Text="Name:" /></td>
            <td>
                <asp:TextBox ID="TextBoxName" runat="server" />
                <asp:RequiredFieldValidator ID="RequiredFieldValidatorName" runat="server" ControlToValidate="TextBoxName" ErrorMessage="A role name is required." Display="Dynamic" />
                <asp:Label ID="LabelNameHint" runat="server" CssClass="HintText" Text="Users are given roles by this name." />
            </td>
        </tr>
        <tr>
            <td><asp:Label ID="LabelDescription" runat="server" Text="Description:" /></td>
            <td><asp:TextBox ID="TextBoxDescription" runat="server" Columns="60" /></td>
        </tr>
        <tr>
            <td><asp:Label ID="LabelDefault" runat="server" Text="Default:" /></td>
            <td>
                <asp:CheckBox ID="CheckBoxDefault" runat="server" />
                <asp:Label ID="LabelDefaultHint" runat="server" CssClass="HintText" Text="New users are given the default roles." />
            </td>
        </tr>
    </table>
    <h2><asp:Label ID="LabelPermissions" runat="server" Text="Permissions" /></h2>
    <uc:PermissionGroup ID="UcPermissionGroupControlProjects" runat="server" GroupName="Project Control" Permissions="StartProjects,StopProjects,ForceProjectStart,SuspendProjects,ResumeSuspendedProjects,ClearBuildQueue,RemoveBuildQueueItems,SetUserResponsibleForFailedProject,TakeResponsibilityForFailedProject" />
    <uc:PermissionGroup ID="UcPermissionGroupProjects" runat="server" GroupName="Projects" Permissions="ViewProjects,CreateProjects,DeleteProjects,ModifyProjects,ModifyProjectAccess,UploadProjectFiles,DownloadProjectFiles,DeleteProjectFiles,DeleteProjectHistory" />
    <uc:PermissionGroup ID="UcPermissionGroupVariables" runat="server" GroupName="Variables" Permissions="DefineVariable,UndefineVariable,ModifyDefinedVariables" />
    <uc:PermissionGroup ID="UcPermissionGroupNotifications" runat="server" GroupName="Notifications" Permissions="CreateProjectsNotifications,DeleteProjectNotifications,ModifyProjectNotifications,ModifyProjectNotificationTemplates" />
    <uc:PermissionGroup ID="UcPermissionGroupTriggers" runat="server" GroupName="Triggers and Conditions" Permissions="CreateTriggers,DeleteTriggers,ModifyTriggers,CreateConditions,DeleteConditions,ModifyConditions" />
    <uc:PermissionGroup ID="UcPermissionGroupUsers" runat="server" GroupName="Users" Permissions="CreateUsers,DeleteUsers,ModifyUsers" />
    <uc:PermissionGroup ID="UcPermissionGroupRoles" runat="server" GroupName="Roles" Permissions="CreateRoles,DeleteRoles,ModifyRoles,AssignRoles" />
    <uc:PermissionGroup ID="UcPermissionGroupLicenses" runat="server" GroupName="Licenses" Permissions="ViewLicenses,RemoveLicenses,DownloadLicenses" />
    <uc:PermissionGroup ID="UcPermissionGroupConfigure" runat="server" GroupName="Configuration" Permissions="ConfigureSMTP,ConfigureAppearance,ConfigureGlobalNotificationTemplates,ConfigureGlobalProjectSettings,ViewOrClearApplicationLog" />
    <asp:Label ID="LabelError" runat="server" ForeColor="Red" Visible="false" />
    <div>
        <asp:Button ID="ButtonSave" runat="server" Text="Save" OnClick="ButtonSave_Click" />
        <asp:Button ID="ButtonCancel" runat="server" Text="Cancel" OnClick="ButtonCancel_Click" CausesValidation="false" />
    </div>
</asp:Content>
