<%@ Page Language="C#" MasterPageFile="~/MasterPage.Master" AutoEventWireup="true" Inherits="SolviRia.FinalBuilderServer.Web.ProjectEdit" Title="FinalBuilder Server - Edit Project" %>
<%@ Register TagPrefix="uc" TagName="InlineVariableEditor" Src="~/UserControls/ProjectVariableEditor/ucInlineVariableEditor.ascx" %>
<asp:Content ContentPlaceHolderID="ContentPlaceHolderMain" runat="server">
    <h1><asp:Label ID="lblTitle" runat="server" Text="Edit Project" /></h1>
    <div id="DivTasks" runat="server" class="toolbar">
        <fbs:SecurePanel ID="SecurePanelNewProject" runat="server" CssClass="toolbarButton" Permissions="CreateProjects">
            <asp:ImageButton ID="ImageButtonNewProject" runat="server" ImageUrl="~/Images/ProjectAdd.gif" CausesValidation="false" OnClick="LinkButtonNewProject_Click" />
            <asp:LinkButton ID="LinkButtonNewProject" runat="server" Text="New Project" CausesValidation="false" OnClick="LinkButtonNewProject_Click" />
        </fbs:SecurePanel>
        <fbs:SecurePanel ID="SecurePanelClone" runat="server" CssClass="toolbarButton" Permissions="CreateProjects">
            <asp:ImageButton ID="ImageButtonClone" runat="server" ImageUrl="~/Images/ProjectAdd.gif" CausesValidation="false" />
            <asp:LinkButton ID="LinkButtonClone" runat="server" Text="Clone Project" CausesValidation="false" />
        </fbs:SecurePanel>
        <span class="toolbarButton">
            <asp:ImageButton ID="ImageButtonResetHistory" runat="server" ImageUrl="~/Images/ProjectBuildHistory.gif" CausesValidation="false" OnClick="ButtonResetHistory_Click" OnClientClick="return confirm('Delete the build history of this project?');" />
            <asp:LinkButton ID="LinkButtonResetHistory" runat="server" Text="Reset History" CausesValidation="false" OnClick="ButtonResetHistory_Click" OnClientClick="return confirm('Delete the build history of this project?');" />
        </span>
        <fbs:SecurePanel ID="SecurePanelDelete" runat="server" CssClass="toolbarButton" Permissions="DeleteProjects">
            <asp:ImageButton ID="ImageButtonDelete" runat="server" ImageUrl="~/Images/ProjectStop.gif" CausesValidation="false" OnClick="ButtonDelete_Click" OnClientClick="return confirm('Delete this project?');" />
            <asp:LinkButton ID="LinkButtonDelete" runat="server" Text="Delete Project" CausesValidation="false" OnClick="ButtonDelete_Click" OnClientClick="return confirm('Delete this project?');" />
        </fbs:SecurePanel>
    </div>
    <fbs:PopupPanel ID="PopupPanelClone" runat="server" CssClass="popup" TriggerControl="LinkButtonClone,ImageButtonClone" CancelTriggerOnClick="true" CloseControl="HyperLinkPopupPanelClose" CancelCloseOnClick="true" CloseOtherPopups="true" DefaultButton="ButtonClone">
        Clone the project
        <asp:HyperLink ID="HyperLinkPopupPanelClose" runat="server" NavigateUrl="#"><asp:Image ID="ImagePopupPanelClose" runat="server" ImageUrl="~/Images/Close.gif" AlternateText="Close" /></asp:HyperLink>
        <div>New name: <asp:TextBox ID="TextBoxClonedProjectName" runat="server" Columns="40" />
            <asp:RequiredFieldValidator ID="RequiredFieldValidatorProjectName" runat="server" ControlToValidate="TextBoxClonedProjectName" ValidationGroup="Clone" Display="Dynamic" ErrorMessage="Enter a name for the cloned project." /></div>
        <asp:CheckBoxList ID="CheckBoxListCloneOptions" runat="server">
            <asp:ListItem Value="1" Text="Alerts" Selected="True" />
            <asp:ListItem Value="2" Text="Variables" Selected="True" />
            <asp:ListItem Value="4" Text="Triggers" Selected="True" />
            <asp:ListItem Value="8" Text="Conditions" Selected="True" />
        </asp:CheckBoxList>
        <asp:Label ID="LabelCloneError" runat="server" ForeColor="Red" Visible="false" />
        <asp:Button ID="ButtonClone" runat="server" Text="Clone" ValidationGroup="Clone" OnClick="ButtonClone_Click" />
    </fbs:PopupPanel>
    <fbs:SecurePanel ID="SecurePanelProject" runat="server" Permissions="ViewProjects">
        <table>
            <tr><td>Name</td><td><asp:TextBox ID="txtProjectName" runat="server" Columns="50" />
                <asp:RequiredFieldValidator ID="RequiredFieldValidator1" runat="server" ControlToValidate="txtProjectName" Display="Dynamic" ErrorMessage="A project name is required." />
                <asp:Label ID="LabelProjectNameHint" runat="server" CssClass="hint" Text="The name the project is shown under." /></td></tr>
            <tr><td>Description</td><td><asp:TextBox ID="txtDescription" runat="server" Columns="50" />
                <asp:Label ID="LabelDescriptionHint" runat="server" CssClass="hint" Text="Optional." /></td></tr>
            <tr><td>Group</td><td><asp:DropDownList ID="DropDownListGroups" runat="server" />
                <asp:ImageButton ID="ImageButtonNewGroup" runat="server" ImageUrl="~/Images/ProjectAdd.gif" CausesValidation="false" OnClientClick="this.nextElementSibling.click(); return false;" />
                <asp:LinkButton ID="LinkButtonNewGroup" runat="server" Text="New Group" CausesValidation="false" />
                <asp:Label ID="LabelGroup" runat="server" CssClass="hint" Text="Projects of one group are shown together." />
                <div id="divNewGroup" runat="server" style="display: none">
                    <asp:TextBox ID="TextBoxNewGroup" runat="server" />
                    <asp:LinkButton ID="LinkButtonAddGroup" runat="server" Text="Add" CausesValidation="false" OnClick="LinkButtonAddGroup_Click" />
                    <asp:Label ID="LabelAddGroupHint" runat="server" CssClass="hint" Text="The group is kept when the project is saved." />
                </div></td></tr>
            <tr><td>Project file</td><td><asp:DropDownList ID="cbProjectFile" runat="server" />
                <fbs:SecureButton ID="btnNewProject" runat="server" Text="Manage Project Files..." CausesValidation="false" Permissions="UploadProjectFiles" OnClick="btnNewProject_Click" />
                <asp:RequiredFieldValidator ID="RequiredFieldValidator2" runat="server" ControlToValidate="cbProjectFile" Display="Dynamic" ErrorMessage="A project file is required." />
                <asp:Label ID="LabelProjectFileHint" runat="server" CssClass="hint" Text="The FinalBuilder project the build runs." /></td></tr>
            <tr><td>Build logs kept</td><td><asp:TextBox ID="txtMaxLogs" runat="server" Columns="6" Text="10" />
                <asp:RangeValidator ID="RangeValidator1" runat="server" ControlToValidate="txtMaxLogs" Type="Integer" MinimumValue="0" MaximumValue="2147483647" Display="Dynamic" ErrorMessage="Enter a whole number." />
                <asp:Label ID="LabelMaxLogsHint" runat="server" CssClass="hint" Text="The number of build logs kept;" />
                <asp:Label ID="LabelMaxLogsHint2" runat="server" CssClass="hint" Text="older logs are deleted." /></td></tr>
            <tr><td></td><td><asp:CheckBox ID="CheckBoxUniqueLog" runat="server" Text="Own log file" />
                <asp:Label ID="LabelUniqueLog" runat="server" CssClass="hint" Text="The project's logs are kept in a log file of their own." /></td></tr>
            <tr><td></td><td><asp:CheckBox ID="chkValidate" runat="server" Text="Validate the project before it runs" />
                <asp:Label ID="LabelValidateProjectHint" runat="server" CssClass="hint" /></td></tr>
            <tr><td></td><td><asp:CheckBox ID="chkPublicView" runat="server" Text="Anyone can view the project" />
                <asp:Label ID="LabelPublicHint" runat="server" CssClass="hint" /></td></tr>
            <tr><td>Build timeout</td><td><input type="checkbox" id="CheckBoxTimeout" runat="server" /> Stop the build after
                <span id="SpanTimeoutValues" runat="server" style="display: none"><asp:TextBox ID="TextBoxTimeout" runat="server" Columns="6" /> minutes</span>
                <asp:Label ID="LabelTimeoutHint" runat="server" CssClass="hint" /></td></tr>
            <tr><td>User access</td><td>
                <fbs:SecureHyperLink ID="HyperLinkEditOverrides" runat="server" ImageUrl="~/Images/User.gif" Permissions="ModifyProjectAccess" />
                <fbs:SecureLinkButton ID="SecureLinkButtonEditOverrides" runat="server" Text="Edit user overrides" CausesValidation="false" Permissions="ModifyProjectAccess" OnClick="SecureLinkButtonEditOverrides_Click" />
                <span id="spanNoOverrides" runat="server" visible="false">(no overrides)</span>
                <span id="spanOverrideSummary" runat="server" visible="false">(<asp:Label ID="lblTotalAllowed" runat="server" /> allowed, <asp:Label ID="lblTotalDenied" runat="server" /> denied)</span>
                <span id="spanCantOverride" runat="server">Overrides can be set once the project is added.</span></td></tr>
            <tr id="RowImpersonation" runat="server"><td>Run as</td><td>
                <asp:RadioButton ID="RadioButtonDefaultImpersonation" runat="server" GroupName="Impersonation" Text="Use the default user account." /><br />
                <asp:RadioButton ID="RadioButtonSpecifyImpersonation" runat="server" GroupName="Impersonation" Text="Use this account:" />
                <asp:Panel ID="PanelImpersonation" runat="server">
                    <asp:Label ID="LabelUsername" runat="server" Text="User name" /> <asp:TextBox ID="TextBoxUsername" runat="server" />
                    <asp:Label ID="LabelPassword" runat="server" Text="Password" />
                    <asp:CheckBox ID="CheckBoxChangePassword" runat="server" Text="Change password" Visible="false" AutoPostBack="true" CausesValidation="false" OnCheckedChanged="CheckBoxChangePassword_CheckedChanged" />
                    <asp:TextBox ID="TextBoxPassword" runat="server" TextMode="Password" />
                    <asp:Label ID="LabelImpersonateUserHint" runat="server" CssClass="hint" Text="Domain\User" />
                </asp:Panel></td></tr>
        </table>
    </fbs:SecurePanel>
    <fbs:SecurePanel ID="SecurePanelNotifications" runat="server" Permissions="ViewProjects">
        <h2>Alerts</h2>
        <asp:GridView ID="GridViewProjectAlerts" runat="server" AutoGenerateColumns="false" DataKeyNames="Username" EmptyDataText="No alerts." OnRowEditing="GridViewProjectAlerts_RowEditing" OnRowDeleting="GridViewProjectAlerts_RowDeleting" OnRowDataBound="GridViewProjectAlerts_RowDataBound">
            <Columns>
                <asp:ButtonField CommandName="Delete" Text="Delete" CausesValidation="false" />
                <asp:ButtonField CommandName="Edit" Text="Edit" CausesValidation="false" />
                <asp:BoundField DataField="Username" HeaderText="User" />
                <asp:TemplateField HeaderText="Alerted on"><ItemTemplate><%# FormatAlertType(Container.DataItem) %></ItemTemplate></asp:TemplateField>
            </Columns>
        </asp:GridView>
        <fbs:SecureImageButton ID="SecureImageButtondAddProjectAlert" runat="server" ImageUrl="~/Images/Email.gif" CausesValidation="false" Permissions="CreateProjectsNotifications" OnClick="SecureLinkButtonAddProjectAlert_Click" />
        <fbs:SecureLinkButton ID="SecureLinkButtonAddProjectAlert" runat="server" Text="Add Alert" CausesValidation="false" Permissions="CreateProjectsNotifications" OnClick="SecureLinkButtonAddProjectAlert_Click" />
        <fbs:SecureImageButton ID="SecureImageButtonCustomiseNotifications" runat="server" ImageUrl="~/Images/Email.gif" CausesValidation="false" Permissions="ModifyProjectNotificationTemplates" OnClick="SecureLinkButtonCustomiseNotifications_Click" />
        <fbs:SecureLinkButton ID="SecureLinkButtonCustomiseNotifications" runat="server" Text="Customise Alert Templates" CausesValidation="false" Permissions="ModifyProjectNotificationTemplates" OnClick="SecureLinkButtonCustomiseNotifications_Click" />
    </fbs:SecurePanel>
    <h2><fbs:SecureLabel ID="SecureLabelVariables" runat="server" Text="Variables" Permissions="DefineVariable" /></h2>
    <fbs:SecurePanel ID="SecurePanelVariables" runat="server" Permissions="DefineVariable">
        <uc:InlineVariableEditor ID="edtProjectVariables" runat="server" AddPermission="DefineVariable" EditPermission="ModifyDefinedVariables" DeletePermission="UndefineVariable"
            DisabledText="Variables can be set once the project is added." EnabledText="Values set for the project's variables when it runs:"
            OnGetVariablesToSet="edtProjectVariables_ReadVariables" OnVariableModify="edtProjectVariables_VariableModify" OnVariableCreate="edtProjectVariables_VariableCreate" OnVariableDelete="edtProjectVariables_VariableDelete" />
    </fbs:SecurePanel>
    <h2><fbs:SecureLabel ID="SecureLabelTriggers" runat="server" Text="Triggers" Permissions="ViewProjects" /></h2>
    <fbs:SecurePanel ID="SecurePanelTriggers" runat="server" Permissions="ViewProjects">
        <asp:GridView ID="gvTriggers" runat="server" AutoGenerateColumns="false" DataKeyNames="TriggerID" EmptyDataText="No triggers." OnRowEditing="gvTriggers_RowEditing" OnRowDeleting="gvTriggers_RowDeleting" OnRowDataBound="gvTriggers_RowDataBound">
            <Columns>
                <asp:ButtonField CommandName="Delete" Text="Delete" CausesValidation="false" />
                <asp:ButtonField CommandName="Edit" Text="Edit" CausesValidation="false" />
                <asp:TemplateField HeaderText="Active"><ItemTemplate><asp:Image ID="ImageActive" runat="server" ImageUrl='<%# GetActiveImage(Eval("Active")) %>' /></ItemTemplate></asp:TemplateField>
                <asp:BoundField DataField="Name" HeaderText="Name" />
                <asp:BoundField DataField="LastTriggered" HeaderText="Last triggered" NullDisplayText="Never" />
                <asp:BoundField DataField="DisplayName" HeaderText="Type" />
                <asp:TemplateField HeaderText="Description"><ItemTemplate><%# GetTriggerGeneratedDescription(Container.DataItem) %></ItemTemplate></asp:TemplateField>
            </Columns>
        </asp:GridView>
        <fbs:SecureImageButton ID="SecureImageButtonAddTrigger" runat="server" ImageUrl="~/Images/ProjectAdd.gif" CausesValidation="false" Permissions="CreateTriggers" OnClick="SecureLinkButtonAddTrigger_Click" />
        <fbs:SecureLinkButton ID="SecureLinkButtonAddTrigger" runat="server" Text="Add Trigger" CausesValidation="false" Permissions="CreateTriggers" OnClick="SecureLinkButtonAddTrigger_Click" />
        <div>
            <asp:Label ID="LabelPollingInterval" runat="server" Text="Polling interval" />
            <asp:TextBox ID="TextBoxPollingInterval" runat="server" Columns="6" Text="0" />
            <asp:Label ID="LabelPollingIntervalHint" runat="server" CssClass="hint" Text="milliseconds between trigger checks; 0 uses the server's default." />
        </div>
    </fbs:SecurePanel>
    <fbs:SecurePanel ID="SecurePanelConditions" runat="server" Permissions="ViewProjects">
        <h2>Conditions</h2>
        <table><tr id="RowConditions" runat="server"><td>
            <asp:GridView ID="GridViewConditions" runat="server" AutoGenerateColumns="false" DataKeyNames="Id" EmptyDataText="No conditions." OnRowEditing="GridViewConditions_RowEditing" OnRowDeleting="GridViewConditions_RowDeleting" OnRowDataBound="GridViewConditions_RowDataBound">
                <Columns>
                    <asp:ButtonField CommandName="Delete" Text="Delete" CausesValidation="false" />
                    <asp:ButtonField CommandName="Edit" Text="Edit" CausesValidation="false" />
                    <asp:TemplateField HeaderText="Active"><ItemTemplate><asp:Image ID="ImageActive" runat="server" ImageUrl='<%# GetActiveImage(Eval("Active")) %>' /></ItemTemplate></asp:TemplateField>
                    <asp:BoundField DataField="Name" HeaderText="Name" />
                    <asp:BoundField DataField="DisplayName" HeaderText="Type" />
                    <asp:TemplateField HeaderText="Description"><ItemTemplate><%# GetConditionGeneratedDescription(Container.DataItem) %></ItemTemplate></asp:TemplateField>
                </Columns>
            </asp:GridView>
        </td></tr></table>
        <fbs:SecureImageButton ID="SecureImageButtonAddCondition" runat="server" ImageUrl="~/Images/ProjectAdd.gif" CausesValidation="false" Permissions="CreateConditions" OnClick="SecureLinkButtonAddCondition_Click" />
        <fbs:SecureLinkButton ID="SecureLinkButtonAddCondition" runat="server" Text="Add Condition" CausesValidation="false" Permissions="CreateConditions" OnClick="SecureLinkButtonAddCondition_Click" />
    </fbs:SecurePanel>
    <p><asp:Label ID="lblError" runat="server" ForeColor="Red" EnableViewState="false" /></p>
    <asp:Button ID="btnSave" runat="server" Text="Save" OnClick="btnSave_Click" />
    <asp:Button ID="btnCancel" runat="server" Text="Cancel" CausesValidation="false" OnClick="btnCancel_Click" />
    <fbs:SecureButton ID="ButtonDelete" runat="server" Text="Delete" CausesValidation="false" Permissions="DeleteProjects" OnClick="ButtonDelete_Click" OnClientClick="return confirm('Delete this project?');" />
</asp:Content>
