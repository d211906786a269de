/*
 * Drives the page that creates a build-server project or edits an existing one, and links out to
 * the pages that edit its triggers, conditions, notifications, variables and user overrides.
 * Page_Load runs on every request: it checks permissions and decides add mode, then on the first
 * request fills the project-file and group lists before loading the stored project and restoring
 * any form values parked in the Session. btnSave_Click reads the form back and calls AddProject or
 * UpdateProject, depending on the add-mode flag set earlier in that same request.
 * btnNewProject_Click and ReloadTempFromSession form a pair: the first stores the unsaved form in
 * Temp_* Session keys before leaving for ManageProjectFiles.aspx, and the second restores and
 * removes them on return. Grid row handlers map a row index to its data key, call the build server
 * or redirect, and reload this page so the grids show fresh data.
 */
namespace SolviRia.FinalBuilderServer.Web
{
    #region Using Directives

    using System;
    using System.Collections.Generic;
    using System.Web;
    using System.Web.UI;
    using System.Web.UI.WebControls;
    using System.IO;
    using System.Text.RegularExpressions;
    using SolviRia.FinalBuilderServer.ServerAPI;  
    using SolviRia.FinalBuilderServer.Management.Roles;
    using SolviRia.FinalBuilderServer.Web.Classes;    
    using SolviRia.FinalBuilderServer.Web.UserControls.ProjectVariableEditor;
    using SolviRia.FinalBuilderServer.Mail.Notifications;
    using SolviRia.FinalBuilderServer.Conditions;

    #endregion

    /// <summary>
    /// Project edit-page.
    /// </summary>
    public partial class ProjectEdit : ProjectPage
    {
        #region Privates

        /// <summary>
        /// Is adding an new project.
        /// </summary>
        private bool AddingNewProject;

        #endregion

        /// <summary>
        /// Order matters: the permission check and add-mode setup come first, the lists are filled
        /// before anything selects from them, the stored project loads before Session values
        /// overwrite it, and CheckImpersonation runs last so it can force the impersonation choice.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            // Must be authorized.
            if (!IsAuthorized(Permission.CreateProjects, Permission.ModifyProjects))
            {
                // The single-argument Redirect ends the response, so nothing below runs for a user
                // who has neither permission.
                Response.Redirect("~/Default.aspx");
            }

            // Initialise project.
            if (string.IsNullOrEmpty(ProjectName) ||
                Request.QueryString.GetValues("Add") != null)
            {
                // AddingNewProject is a plain field that is not kept across postbacks, so it is
                // rebuilt here on every request; btnSave_Click relies on it because control events
                // fire after Page_Load.
                InitialiseAddNewProject();
            }

            // The lists and stored values load only on the first request, so selections and edits
            // made on postbacks are not overwritten.
            if (!this.Page.IsPostBack)
            {
                string projectDisplayPath;

                // Each option keeps the full file name as its value, which is what gets saved, and
                // shows a shortened form as its text.
                foreach (ProjectFileDef projectFile in CommonPage.BuildServer.GetProjectFilesCollection(false))
                {
                    projectDisplayPath = projectFile.FileName;
                    // If the path cannot be parsed, the full file name is still listed
                    // unshortened; the error is only written to the console.
                    try
                    {
                        if (System.IO.Path.IsPathRooted(projectFile.FileName))
                        {
                            projectDisplayPath = ContentFormatters.ShortenPath(projectFile.FileName, 74);
                        }
                    }
                    catch (Exception exception)
                    {
                        Console.WriteLine(String.Format("Could not parse project file name path '{0}'. {1}", 
                            projectDisplayPath, exception.Message));
                    }
                    cbProjectFile.Items.Add(new ListItem(projectDisplayPath, projectFile.FileName));
                }

                // A leading empty item stands for "no group", so DropDownListGroups.Text is empty
                // when none is picked.
                DropDownListGroups.Items.Add(string.Empty);
                foreach (string group in CommonPage.BuildServer.GetProjectGroups(AuthenticationToken))
                {
                    DropDownListGroups.Items.Add(group);
                }

                if (!AddingNewProject)
                {
                    LoadExistingProject();
                }

                // Temp_Projname is present only after btnNewProject_Click has stored the form, so
                // it marks a return from ManageProjectFiles.aspx.
                if (this.Page.Session["Temp_Projname"] != null)
                {
                    ReloadTempFromSession();
                }
            }

            // These run on postbacks too, because the registered scripts and onclick attributes
            // are not kept between requests.
            CheckImpersonation();
            RegisterClientScripts();
        }

        /// <summary>
        /// Fills the {0} placeholder with the URL-encoded current ProjectName; for example
        /// "~/X.aspx?ProjectName={0}" with project "A B" gives "~/X.aspx?ProjectName=A+B".
        /// </summary>
        internal string CreateUrlWithProject(String urlWithPlaceholder)
        {
            return string.Format(urlWithPlaceholder, HttpUtility.UrlEncode(ProjectName));
        }

        /// <summary>
        /// Switches the page into add mode, where the task area, the variable editor and every
        /// add/customise link stay disabled because they need a project that already exists on the
        /// server.
        /// </summary>
        private void InitialiseAddNewProject()
        {
            this.AddingNewProject = true;
            DivTasks.Visible = false;

            this.Title = "FinalBuilder Server - Add Project";
            btnSave.Text = "Add";
            lblTitle.Text = "Add Project";

            this.edtProjectVariables.Enabled = false;

            PanelImpersonation.Style["display"] = "none";
            RadioButtonDefaultImpersonation.Checked = true;
           
            // A new project has no stored password, so the password box shows directly and the
            // change-password checkbox stays hidden.
            TextBoxPassword.Visible = true;
            LabelPassword.Visible = true;
            CheckBoxChangePassword.Visible = false;

            this.CheckBoxUniqueLog.Checked = false;

            SecureImageButtondAddProjectAlert.Enabled = false;
            SecureLinkButtonAddProjectAlert.Enabled = false;
            SecureLinkButtonAddProjectAlert.Text = "Please add your project first";

            SecureImageButtonAddTrigger.Enabled = false;
            SecureLinkButtonAddTrigger.Enabled = false;
            SecureLinkButtonAddTrigger.Text = "Please add your project first";
            
            SecureImageButtonCustomiseNotifications.Enabled = false;
            SecureLinkButtonCustomiseNotifications.Enabled = false;
            SecureLinkButtonCustomiseNotifications.Text = "Please add your project first";

            SecureImageButtonAddCondition.Enabled = false;
            SecureLinkButtonAddCondition.Enabled = false;
            SecureLinkButtonAddCondition.Text = "Please add your project first";

            this.spanCantOverride.Visible = true;
            this.spanOverrideSummary.Visible = false;
            this.HyperLinkEditOverrides.Enabled = false;
        }

        /// <summary>
        /// Copies the stored project into the grids and form controls; it expects the lists from
        /// Page_Load to be filled already, since it selects items by value and text.
        /// </summary>
        private void LoadExistingProject()
        {
            string projectName = ProjectName;
            DivTasks.Visible = true;

            ProjectDef project = GetProject(AuthenticationToken, projectName);

            CheckBoxUniqueLog.Checked = project.UniqueLogFile;

            // Load project triggers.           
            gvTriggers.DataSource = project.Triggers;
            // Binding here fills the grids and runs their RowDataBound handlers, which set which
            // columns are shown.
            gvTriggers.DataBind();

            GridViewConditions.DataSource = project.Conditions;
            GridViewConditions.DataBind();

            // Load project alerts.
            GridViewProjectAlerts.DataSource = project.Notifications.Recipients;
            GridViewProjectAlerts.DataBind();     

            // The impersonation panel only shows when a user name is stored; otherwise the default
            // account choice is selected.
            if (string.IsNullOrEmpty(project.ImpersonationUsername))
            {
                PanelImpersonation.Style["display"] = "none";                
                RadioButtonDefaultImpersonation.Checked = true;
            }
            else
            {
                PanelImpersonation.Style["display"] = "inline";                
                RadioButtonSpecifyImpersonation.Checked = true;
            }

            // A timeout of zero or less means no timeout, so the checkbox is cleared and the value
            // span is hidden.
            if (project.BuildTimeOut > 0)
            {
                SpanTimeoutValues.Style["display"] = "inline";
                CheckBoxTimeout.Checked = true;
                TextBoxTimeout.Text = project.BuildTimeOut.ToString();
            }
            else
            {
                SpanTimeoutValues.Style["display"] = "none";
                CheckBoxTimeout.Checked = false;
            }

            // Load project info.
            txtProjectName.Text = project.Name;
            TextBoxClonedProjectName.Text = string.Format("{0} (Cloned)",project.Name);
            txtDescription.Text = project.Description;
            // FindByValue returns null when the stored file is not in the list, so IndexOf gives
            // -1 and nothing is selected.
            cbProjectFile.SelectedIndex = this.cbProjectFile.Items.IndexOf(cbProjectFile.Items.FindByValue(project.ProjectFile));
            chkPublicView.Checked = project.PublicCanView;
            chkValidate.Checked = project.ValidateBeforeRun;
            txtMaxLogs.Text = project.MaxBuildLogs.ToString();
            if (!string.IsNullOrEmpty(project.Group))
            {
                DropDownListGroups.SelectedIndex = DropDownListGroups.Items.IndexOf(DropDownListGroups.Items.FindByText(project.Group));
            }                

            if (!string.IsNullOrEmpty(project.ImpersonationUsername))
            {
                TextBoxUsername.Text = project.ImpersonationUsername;
            }

            // When a password is stored, its box is hidden behind the change-password checkbox, so
            // an existing password is not shown or retyped unless the user asks to change it.
            if (!string.IsNullOrEmpty(project.ImpersonationPassword))
            {
                CheckBoxChangePassword.Visible = true;
                CheckBoxChangePassword.Checked = false;

                LabelPassword.Visible = false;
                TextBoxPassword.Visible = false;
            }

            this.TextBoxPollingInterval.Text = project.PollingInterval.ToString();

            // Display user overrides
            this.spanCantOverride.Visible = false;

            // Only the lengths of the allow and deny lists are used, to show a count summary.
            int AllowCount = CommonPage.BuildServer.GetProjectOverrideAllowList(AuthenticationToken, projectName).Length;
            int DenyCount = CommonPage.BuildServer.GetProjectOverrideDenyList(AuthenticationToken, projectName).Length;

            // For example, 2 allowed and 0 denied still shows the summary, with "2" and "0"; only
            // when both are zero does the no-overrides span show instead.
            if ((AllowCount > 0) || (DenyCount > 0))
            {
                this.spanOverrideSummary.Visible = true;

                this.lblTotalAllowed.Text = AllowCount.ToString();
                this.lblTotalDenied.Text = DenyCount.ToString();
            }
            else
            {
                this.spanNoOverrides.Visible = true;
            }
        }

        /// <summary>
        /// Reloads items which required before going into "ManageProjectFiles.aspx".
        /// </summary>
        private void ReloadTempFromSession()  // Re-instatates form values from the Session variables stored after clicking new project.
        {
            // Expects every Temp_* key that btnNewProject_Click always writes; the casts and
            // ToString calls below assume those keys are present, while Temp_GroupName and
            // Temp_ProjectTimeout are optional and checked first.
            txtProjectName.Text = Session["Temp_Projname"].ToString();
            txtDescription.Text = Session["Temp_Description"].ToString();
            cbProjectFile.SelectedIndex = this.cbProjectFile.Items.IndexOf(cbProjectFile.Items.FindByValue(Session["Temp_Projfile"].ToString()));
            this.chkValidate.Checked = (bool)Session["Temp_Validate"];
            this.chkPublicView.Checked = (bool)Session["Temp_Public"];
            if (Session["Temp_GroupName"] != null)
            {
                string tempSessionGroupName = Session["Temp_GroupName"] as string;
                if (!string.IsNullOrEmpty(tempSessionGroupName))
                {
                    int index = DropDownListGroups.Items.IndexOf(DropDownListGroups.Items.FindByText(tempSessionGroupName));
                    if (index > -1)
                    {
                        DropDownListGroups.SelectedIndex = index;
                    }
                    else
                    {
                        // A group typed through the new-group link exists only in the dropdown and
                        // not on the server, so it is added back as an item and selected.
                        ListItem item = new ListItem(tempSessionGroupName);
                        DropDownListGroups.Items.Add(item);
                        DropDownListGroups.SelectedIndex = DropDownListGroups.Items.IndexOf(item);
                    }
                }
                Session.Remove("Temp_GroupName");
            }

            //Lets re-set the impersonation credentials from after clicking new project
            this.TextBoxUsername.Text = Session["Temp_ImpersonateUser"].ToString();
            // The stored visibility of the password box decides whether the password box and label
            // show or the change-password checkbox shows in their place.
            TextBoxPassword.Visible = (bool)Session["Temp_ImpersonatePasswordVisible"];

            // The panel state follows whether a user name was entered, just as LoadExistingProject
            // decides it from the stored project.
            if (string.IsNullOrEmpty(this.TextBoxUsername.Text))
            {
                PanelImpersonation.Style["display"] = "none";                
                RadioButtonDefaultImpersonation.Checked = true;
            }
            else
            {
                PanelImpersonation.Style["display"] = "inline";                
                RadioButtonSpecifyImpersonation.Checked = true;
            }

            LabelPassword.Visible = (bool)Session["Temp_ImpersonatePasswordVisible"];
            CheckBoxChangePassword.Visible = !(bool)Session["Temp_ImpersonatePasswordVisible"];            
            CheckBoxChangePassword.Checked = (bool)Session["Temp_ImpersonatePasswordChecked"];

            // This key is only stored when the timeout checkbox was ticked, so its absence leaves
            // the timeout controls as they are.
            if (Session["Temp_ProjectTimeout"] != null)
            {
                CheckBoxTimeout.Checked = true;
                SpanTimeoutValues.Style["display"] = "inline";
                TextBoxTimeout.Text = Session["Temp_ProjectTimeout"].ToString();
            }

            txtMaxLogs.Text = Session["Temp_MaxBuildLogs"].ToString();
            // The keys are removed so that a later visit to this page does not restore the same
            // values again.
            Session.Remove("Temp_Projname");
            Session.Remove("Temp_Description");
            Session.Remove("Temp_Projfile");
            Session.Remove("Temp_Validate");
            Session.Remove("Temp_Public");
            Session.Remove("Temp_ImpersonateUser");
            Session.Remove("Temp_MaxBuildLogs");
            Session.Remove("Temp_ImpersonatePasswordChecked");
            Session.Remove("Temp_ImpersonatePasswordVisible");
            Session.Remove("Temp_ProjectTimeout");

            // A cached last-uploaded file, when present, overrides the restored project-file
            // selection; it is removed so it applies only once.
            if (Cache["LastUploadedFile"] != null)
            {
                cbProjectFile.SelectedIndex = this.cbProjectFile.Items.IndexOf(cbProjectFile.Items.FindByValue(Cache["LastUploadedFile"] as string));
                Cache.Remove("LastUploadedFile");
            }
        }

        /// <summary>
        /// Registers client scripts required for page.
        /// </summary>
        private void RegisterClientScripts()
        {
            // Toggle element when checkbox is checked/unchecked.
            Page.ClientScript.RegisterClientScriptBlock(typeof(ProjectEdit), "ProjectEditToggleElement",
                @"
                <script type='text/javascript'>
                    function ToggleElement(elementId, checkBoxId)
                    {
                        var element = document.getElementById(elementId);
                        var checkBox = document.getElementById(checkBoxId);
                        
                        if (element != null && checkBox != null)
                        {
                            if (checkBox.checked)
                            { 
                                element.style.display = 'inline';
                            }
                            else
                            {   
                                element.style.display = 'none';   
                            }
                        }     
                    }
                </script>");

            //Toggle the visibility of the new project group panel
            Page.ClientScript.RegisterClientScriptBlock(typeof(ProjectEdit), "ProjectEditToggleNewGroup",
                @"
                function ToggleNewGroup(panelId, visibility)
                {
                    var panel = document.getElementById(panelId);
                    panel.style.display = visibility ? 'block' : 'none';
                }", true);

            // Client scripts to toggle build time-out setting. ProjectEdit.aspx
            string onclick = string.Format("ToggleElement('{0}', '{1}');", SpanTimeoutValues.ClientID, CheckBoxTimeout.ClientID);
            // The checkbox shows or hides the timeout value span in the browser without a
            // postback.
            CheckBoxTimeout.Attributes.Add("onclick", onclick);

            // Both radio buttons run the same script, which checks whether the specify option is
            // selected, so either click leaves the panel in the right state.
            string impersonateClientScript = string.Format("ToggleElement('{0}', '{1}');", PanelImpersonation.ClientID, RadioButtonSpecifyImpersonation.ClientID);
            RadioButtonDefaultImpersonation.InputAttributes.Add("onclick", impersonateClientScript);
            RadioButtonSpecifyImpersonation.InputAttributes.Add("onclick", impersonateClientScript);

            // Returning false stops the link button from posting back, so the new-group area just
            // opens in the browser.
            this.LinkButtonNewGroup.OnClientClick = string.Format("ToggleNewGroup('{0}', true); return false;", this.divNewGroup.ClientID);
        }

        /// <summary>
        /// Gets the required permissions.
        /// </summary>
        /// <value>The required permissions.</value>
        protected override Permission[] RequiredPermissions
        {
            // Lists the permissions for this page; which of them the ProjectPage base class
            // requires is decided by code there.
            get
            {
                return new Permission[] {
                    Permission.ModifyProjects,
                    Permission.CreateProjects,
                    Permission.ViewProjects,
                    Permission.CreateProjectsNotifications,
                    Permission.ModifyProjectNotifications,
                    Permission.ViewProjects,
                    Permission.ModifyTriggers,
                    Permission.ViewProjects,
                    Permission.CreateTriggers,
                    Permission.ModifyTriggers,
                    Permission.ViewProjects,
                    Permission.ModifyConditions,
                    Permission.CreateConditions};
            }
        }

        #region Save/add project.

        /// <summary>
        /// Called when button is clicked to save project.
        /// </summary>
        protected void btnSave_Click(object sender, EventArgs e)
        {
            // Stops when any validator on the page has failed.
            if (!this.Page.IsValid)
            {
                return;
            }

            // Impersonation credentials stay empty unless the specify option is selected, so
            // whatever is typed is ignored when the default account is chosen.
            string impersonateUsername = string.Empty;
            string impersonatePassword = string.Empty;
            if (RadioButtonSpecifyImpersonation.Checked)
            {
                impersonateUsername = TextBoxUsername.Text;
                impersonatePassword = TextBoxPassword.Text;
            }

            // The add/update choice depends on the field set in Page_Load during this same
            // request.
            if (AddingNewProject)
            {
                try
                {
                    // Zero is sent when the timeout checkbox is clear; when it is ticked, text
                    // that is not an integer stops the save and keeps the value span visible.
                    int buildTimeout = 0;
                    if (CheckBoxTimeout.Checked)
                    {
                        if (!int.TryParse(TextBoxTimeout.Text, out buildTimeout))
                        {
                            SpanTimeoutValues.Style["display"] = "inline";
                            lblError.Text = "Could not add project as the project timeout value must be greater then one minute.";
                            return;
                        }
                    }

                    // int.Parse of the max-logs text can throw; like a server failure, that is
                    // caught below and shown in lblError.
                    CommonPage.BuildServer.AddProject(AuthenticationToken, txtProjectName.Text, txtDescription.Text,
                        DropDownListGroups.Text, cbProjectFile.SelectedValue, chkValidate.Checked, chkPublicView.Checked,
                        int.Parse(txtMaxLogs.Text), this.CheckBoxUniqueLog.Checked, buildTimeout,
                        impersonateUsername, impersonatePassword);
                }
                catch (Exception ex)
                {
                    lblError.Text = "Error adding project: " + ex.Message;
                    return;
                }
            

                // Return to main page on success.
                Response.Redirect("ProjectEdit.aspx?ProjectName=" + HttpUtility.UrlEncode(txtProjectName.Text),false);
            }
            else
            {
                try
                {
                    int buildTimeout = 0;

                    if (CheckBoxTimeout.Checked)
                    {
                        if (!int.TryParse(TextBoxTimeout.Text, out buildTimeout))
                        {
                            SpanTimeoutValues.Style["display"] = "inline";
                            lblError.Text = "Could not save project as the project timeout value must be greater then one minute.";
                            return;
                        }
                    }

                    // Both the current ProjectName from the query string and the name typed in the
                    // form are sent, which lets the project be renamed; the polling interval is
                    // only sent on update.
                    CommonPage.BuildServer.UpdateProject(AuthenticationToken, ProjectName, txtProjectName.Text, txtDescription.Text,
                        DropDownListGroups.Text, cbProjectFile.SelectedValue, chkValidate.Checked, chkPublicView.Checked, 
                        int.Parse(txtMaxLogs.Text), this.CheckBoxUniqueLog.Checked, buildTimeout, 
                        impersonateUsername, impersonatePassword,
                        Convert.ToInt32(this.TextBoxPollingInterval.Text));
                }
                catch (Exception ex)
                {
                    lblError.Text = "Error updating project: " + ex.Message;
                    return;
                }

                // Return to main page on success.
                Response.Redirect(ReturnURL);
            }
        }

        /// <summary>
        /// Called when button is clicked to cancel.
        /// </summary>
        protected void btnCancel_Click(object sender, EventArgs e)
        {
            // Returns to ReturnUrl only if IsLocalUrl accepts it; a missing or rejected value goes
            // to the default page.
            object ret = Request.QueryString["ReturnUrl"];
            if (ret == null || !IsLocalUrl(ret.ToString()))
            {
                Response.Redirect("~/Default.aspx",false);
            }
            else
            {
                Response.Redirect(ret.ToString(),false);
            }
        }

        #endregion

        /// <summary>
        /// Supplies the variable editor with the project's VariablesToSet; if the project is not
        /// found, args is left as it is.
        /// </summary>
        protected void edtProjectVariables_ReadVariables(object sender, VariableCollectionEventArgs args)
        {
            ProjectDef project = GetProject(AuthenticationToken, ProjectName);
            if (project != null)
            {
                args.Variables = project.VariablesToSet;
            }
        }

        protected void edtProjectVariables_VariableModify(object sender, VariableChangeEventArgs args)
        {
            CommonPage.BuildServer.UpdateProjectVariable(AuthenticationToken, ProjectName, args.Variable);
            // Clears the cached project list so a later GetProject reads the changed variables
            // from the server.
            InvalidateCachedProjects();
        }

        protected void edtProjectVariables_VariableCreate(object sender, VariableChangeEventArgs args)
        {
            CommonPage.BuildServer.AddProjectVariable(AuthenticationToken, ProjectName, args.Variable);
            InvalidateCachedProjects();
        }

        protected void edtProjectVariables_VariableDelete(object sender, VariableChangeEventArgs args)
        {
            CommonPage.BuildServer.DeleteProjectVariable(AuthenticationToken, ProjectName, args.Variable.Name);
            InvalidateCachedProjects();
        }

        /// <summary>
        /// Stores the unsaved form in Temp_* Session keys before leaving for the project-files
        /// page; ReloadTempFromSession reads them back and removes them on return.
        /// </summary>
        protected void btnNewProject_Click(object sender, EventArgs e)   //Clicking the "New Project" button.
        {
            Session.Add("Temp_Projname", txtProjectName.Text);
            Session.Add("Temp_Description", txtDescription.Text);
            Session.Add("Temp_Projfile", cbProjectFile.SelectedValue);
            Session.Add("Temp_Validate", chkValidate.Checked);
            Session.Add("Temp_Public", chkPublicView.Checked);
            Session.Add("Temp_MaxBuildLogs", txtMaxLogs.Text);
            Session.Add("Temp_ImpersonateUser", TextBoxUsername.Text);
            Session.Add("Temp_ImpersonatePasswordVisible", TextBoxPassword.Visible);
            Session.Add("Temp_ImpersonatePasswordChecked", CheckBoxChangePassword.Checked);

            // The group and timeout are stored only when set, which is why ReloadTempFromSession
            // checks those two keys for null.
            if (!string.IsNullOrEmpty(this.DropDownListGroups.Text))
            {
                Session.Add("Temp_GroupName", DropDownListGroups.Text);
            }

            if (CheckBoxTimeout.Checked)
            {
                Session.Add("Temp_ProjectTimeout", TextBoxTimeout.Text);
            }

            // The return address is encoded twice: CreateUrlWithProject encodes the project name,
            // and the whole return URL is encoded again as one query value.
            Response.Redirect(string.Format("~/ManageProjectFiles.aspx?ReturnURL={0}", HttpUtility.UrlEncode("~/ProjectEdit.aspx?" + CreateUrlWithProject("ProjectName={0}"))), false);
        }

        /// <summary>
        /// Occurs when user requests to edit a trigger. 
        /// </summary>
        protected void gvTriggers_RowEditing(object sender, GridViewEditEventArgs e)
        {
            // The trigger title is the row's data key and becomes the Trigger query value;
            // Redirect with true ends the response, so the grid never enters edit mode.
            string triggerTitle = gvTriggers.DataKeys[e.NewEditIndex].Value as string;
            Response.Redirect(CreateUrlWithProject("~/TriggerEdit.aspx?ProjectName={0}&Trigger=") + HttpUtility.UrlEncode(triggerTitle), true);
        }

        /// <summary>
        /// Occurs when user request to delete project trigger.
        /// </summary>
        protected void gvTriggers_RowDeleting(object sender, GridViewDeleteEventArgs e)
        {
            try
            {
                string triggerTitle = gvTriggers.DataKeys[e.RowIndex].Value.ToString();
                CommonPage.BuildServer.DeleteTrigger(AuthenticationToken, ProjectName, triggerTitle);
                // Reloading this page rebinds the grid without the deleted trigger.
                Response.Redirect(CreateUrlWithProject("~/ProjectEdit.aspx?ProjectName={0}"),false);
            }
            catch (Exception ex)
            {
                lblError.Text = "Error deleting trigger : " + ex.Message;
                return;
            }
        }

        /// <summary>
        /// Runs for every row, header row included, so the column visibility is set again each
        /// time; DataItem is null for such rows, which the null check handles.
        /// </summary>
        protected void gvTriggers_RowDataBound(object sender, GridViewRowEventArgs e)
        {
            // Are we allowed to delete or edit triggers.
            gvTriggers.Columns[0].Visible = IsAuthorized(Permission.DeleteTriggers);
            gvTriggers.Columns[1].Visible = IsAuthorized(Permission.ModifyTriggers);

            TriggerDef trigger = e.Row.DataItem as TriggerDef;
            // Cells 4 and 6 are taken to be the status and description columns of the grid layout;
            // moving columns in the markup changes which cells get marked red.
            if ((trigger != null) && (trigger.HasError == true))
            {
                TableCell statusCell = e.Row.Cells[4];
                statusCell.CssClass = "redtext";
                statusCell.Style.Add(HtmlTextWriterStyle.FontWeight, "bold");

                TableCell descriptionCell = e.Row.Cells[6];
                descriptionCell.CssClass = "redtext";
                descriptionCell.Style.Add(HtmlTextWriterStyle.FontWeight, "bold");
                descriptionCell.Text = "This trigger encountered an error. Click the Edit button for details.";
            }
        }

        /// <summary>
        /// Called when the edit link is clicked on the condition grid
        /// </summary>
        protected void GridViewConditions_RowEditing(object sender, GridViewEditEventArgs e)
        {
            // The condition's data key is a Guid and is passed as the Id query value.
            Guid id = (Guid)GridViewConditions.DataKeys[e.NewEditIndex].Value;
            Response.Redirect(CreateUrlWithProject("~/ConditionEdit.aspx?ProjectName={0}&Id=") + HttpUtility.UrlEncode(id.ToString()), true);
        }

        /// <summary>
        /// Called when the delete link is clicked on the condition grid
        /// </summary>
        protected void GridViewConditions_RowDeleting(object sender, GridViewDeleteEventArgs e)
        {
            // The key is read before the try block, so a failing cast is not caught there.
            Guid id = (Guid)GridViewConditions.DataKeys[e.RowIndex].Value;

            try
            {
                CommonPage.BuildServer.DeleteCondition(AuthenticationToken, ProjectName, id);
                Response.Redirect(CreateUrlWithProject("~/ProjectEdit.aspx?ProjectName={0}"), false);
            }
            catch (Exception exception)
            {
                lblError.Text = String.Format("Error deleting condition: {0}", exception.Message);
            }
        }

        /// <summary>
        /// Called when condition grid view is about to write a row.
        /// </summary>
        protected void GridViewConditions_RowDataBound(object sender, GridViewRowEventArgs e)
        {
            this.GridViewConditions.Columns[0].Visible = IsAuthorized(Permission.DeleteConditions);
            this.GridViewConditions.Columns[1].Visible = IsAuthorized(Permission.ModifyConditions);
        }

        /// <summary>
        /// Called when the edit link is clicked on the alerts grid
        /// </summary>
        protected void GridViewProjectAlerts_RowEditing(object sender, GridViewEditEventArgs e)
        {
            // The recipient user name is the row's data key and becomes the User query value.
            string username = GridViewProjectAlerts.DataKeys[e.NewEditIndex].Value as string;
            Response.Redirect(CreateUrlWithProject("~/NotificationEdit.aspx?ProjectName={0}&User=")+ HttpUtility.UrlEncode(username), true);            
        }

        /// <summary>
        /// Called when the delete link is clicked on alerts grid
        /// </summary>
        protected void GridViewProjectAlerts_RowDeleting(object sender, GridViewDeleteEventArgs e)
        {
            string username = GridViewProjectAlerts.DataKeys[e.RowIndex].Value as string;
            string projectName = ProjectName;

            try
            {
                CommonPage.BuildServer.DeleteProjectNotification(AuthenticationToken, projectName, username);
                Response.Redirect(CreateUrlWithProject("~/ProjectEdit.aspx?ProjectName={0}"), false);
            }
            catch (Exception ex)
            {
                lblError.Text = "Error deleting notification : " + ex.Message;
                return;
            }
        }

        /// <summary>
        /// Called when alert grid view is about to write a row.
        /// </summary>
        protected void GridViewProjectAlerts_RowDataBound(object sender, GridViewRowEventArgs e)
        {
            // Unlike the trigger and condition grids, these checks pass ProjectName, so the
            // permissions are judged for this project.
            GridViewProjectAlerts.Columns[0].Visible = IsAuthorized(Permission.DeleteProjectNotifications, ProjectName);
            GridViewProjectAlerts.Columns[1].Visible = IsAuthorized(Permission.ModifyProjectNotifications, ProjectName);            
        }

        /// <summary>
        /// Get the required image to display depending on whether a trigger is active or not.
        /// </summary>
        protected string GetActiveImage(object active)
        {
            bool triggerActive;

            // A value that does not parse, such as "yes", leaves the flag false, so the cross
            // image is used.
            bool.TryParse(active.ToString(), out triggerActive);

            if (triggerActive)
            {
                return "~/images/Tick.gif";
            }
            else
            {
               return "~/images/Cross.gif";
            }
        }

        /// <summary>
        /// Ticking "change password" shows the password box and label, keeps the impersonation
        /// panel open, and hides the checkbox itself.
        /// </summary>
        protected void CheckBoxChangePassword_CheckedChanged(object sender, EventArgs e)
        {
            TextBoxPassword.Visible = true;
            LabelPassword.Visible = true;
            PanelImpersonation.Style["display"] = "inline";            
            CheckBoxChangePassword.Visible = false;
        }

        /// <summary>
        /// Builds a readable list of the notification types set on a recipient; the data item must
        /// be a NotificationRecipient, since recip is used without a null check.
        /// </summary>
        protected string FormatAlertType(object DataItem)
        {
            NotificationRecipient recip = DataItem as NotificationRecipient;
            List<string> values = new List<string>();

            foreach (NotificationType notificationType in Enum.GetValues(typeof(NotificationType)))
            {
                if (notificationType != NotificationType.None)
                {
                    // A type is listed only when all of its bits are set in the recipient's flags;
                    // None is skipped.
                    if ((recip.Type & notificationType) == notificationType)
                    {
                        values.Add(ContentFormatters.FormatNotificationType(notificationType));
                    }
                }
            }

            return SolviRia.FinalBuilderServer.Web.Classes.ContentFormatters.FlattenArray(values.ToArray(),", "," and ",true);
        }

        /// <summary>
        /// Asks the server for a description for each condition row, so every row bound costs one
        /// server call.
        /// </summary>
        protected string GetConditionGeneratedDescription(object dataItem)
        {
            string projectName = this.ProjectName;
            ConditionDef condition = dataItem as ConditionDef;
            if (!String.IsNullOrEmpty(projectName) && condition != null)
            {
                return CommonPage.BuildServer.GetConditionDescription(projectName, condition.Id);
            }
            return String.Empty;
        }

        /// <summary>
        /// The trigger builds its own description and gets the full project list, which
        /// GetAllProjects fetches with the user's token.
        /// </summary>
        protected string GetTriggerGeneratedDescription(object dataItem)
        {
            TriggerDef trigger = dataItem as TriggerDef;
            if (trigger != null)
            {
                return trigger.GetDisplayDescription(GetAllProjects(this.AuthenticationToken));
            }
            return String.Empty;
        }

    
        /// <summary>
        /// Gets the return URL.
        /// </summary>
        /// <value>The return URL.</value>
        private string ReturnURL
        {
            // Falls back to the default page when ReturnUrl is missing or IsLocalUrl rejects it.
            get
            {
                string returnUrl = Request.QueryString["ReturnUrl"];
                return (string.IsNullOrEmpty(returnUrl) || !IsLocalUrl(returnUrl)) ? "~/Default.aspx" : returnUrl;
            }
        }

        /// <summary>
        /// Determines whether the URL points into this web application.
        /// </summary>
        private static bool IsLocalUrl(string url)
        {
            if (string.IsNullOrEmpty(url))
            {
                return false;
            }

            Uri absolute;
            // Any string that parses as an absolute URI, whatever its scheme, is refused.
            if (Uri.TryCreate(url, UriKind.Absolute, out absolute))
            {
                return false;
            }

            foreach (char c in url)
            {
                if (char.IsControl(c))
                {
                    return false;
                }
            }

            // Turning backslashes into slashes means "\\host" is caught by the same "//" check.
            string path = url.StartsWith("~") ? url.Substring(1) : url;
            return !path.Replace('\\', '/').StartsWith("//");
        }

        protected void SecureLinkButtonAddPrompt_Click(object sender, EventArgs e)
        {
            string projectName = ProjectName;
            Response.Redirect(String.Format("~/PromptForVariableEdit.aspx?ProjectName={0}",HttpUtility.UrlEncode(projectName)));
        }

        /// <summary>
        /// A project the user can no longer reach sends them to the default page; any other failure
        /// is shown in lblError.
        /// </summary>
        protected void ButtonResetHistory_Click(object sender, EventArgs e)
        {
            try
            {
                CommonPage.BuildServer.ResetProjectHistory(AuthenticationToken, ProjectName);
            }
            catch (SolviRia.FinalBuilderServer.ServerAPI.Exceptions.ProjectNotAccessibleException)
            {
                Response.Redirect("~/Default.aspx");
            }
            catch (Exception exception)
            {
                lblError.Text = exception.Message;
                lblError.Visible = true;
            }
        }

        protected void ButtonDelete_Click(object sender, EventArgs e)
        {
            // Deletes the current project and then goes to the default page.
            CommonPage.BuildServer.DeleteProject(AuthenticationToken, ProjectName);
            Response.Redirect("~/Default.aspx");            
        }

        /// <summary>
        /// When the server has no default impersonation user, the default option is greyed out and
        /// disabled, and the specify option is forced on with its panel shown; this overrides what
        /// the loading steps chose.
        /// </summary>
        private void CheckImpersonation()
        {
            GlobalProjectSettings gloabalProjectSettings = CommonPage.BuildServer.GetServerOptions().Project;
            if (string.IsNullOrEmpty(gloabalProjectSettings.ImpersonationUsername))
            {
                this.RadioButtonDefaultImpersonation.Text = "Use the default user account. (Not configured)";
                this.RadioButtonDefaultImpersonation.ForeColor = System.Drawing.Color.Gray;
                this.RadioButtonDefaultImpersonation.Enabled = false;
                this.RadioButtonSpecifyImpersonation.Checked = true;
                PanelImpersonation.Style["display"] = "inline";                
            }
        }

        /// <summary>
        /// Returns true so that a missing ProjectName is allowed; Page_Load treats that case as add
        /// mode.
        /// </summary>
        protected override bool AllowEmptyProjectName
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// Adds the typed group only to the dropdown and selects it as the last item; it is saved
        /// with the project through DropDownListGroups.Text, and text already in the list is added
        /// again as a second item.
        /// </summary>
        protected void LinkButtonAddGroup_Click(object sender, EventArgs e)
        {
            DropDownListGroups.Items.Add(TextBoxNewGroup.Text);
            DropDownListGroups.SelectedIndex = DropDownListGroups.Items.Count - 1;
        }

        /// <summary>
        /// Sums the values of the checked clone options into one ProjectCloneOptions value; for
        /// example, checking items worth 1 and 4 gives 5, which matches a flags OR only while the
        /// values are distinct bits.
        /// </summary>
        protected void ButtonClone_Click(object sender, EventArgs e)
        {
            int cloneOptions = 0;
            foreach (ListItem item in this.CheckBoxListCloneOptions.Items)
            {
                if (item.Selected)
                {
                    cloneOptions += int.Parse(item.Value);
                }
            }

            // On failure the error label is shown and the clone popup is kept open so the user can
            // change the name or options.
            try
            {
                CommonPage.BuildServer.CloneProject(AuthenticationToken, ProjectName, this.TextBoxClonedProjectName.Text, (ProjectCloneOptions)cloneOptions);
                Response.Redirect(string.Format("~/ProjectEdit.aspx?ReturnUrl=Default.aspx&ProjectName={0}",HttpUtility.UrlEncode(TextBoxClonedProjectName.Text)),false);
            }
            catch(Exception exception)
            {
                LabelCloneError.Text = string.Format("Could not clone project: {0}",exception.Message);
                LabelCloneError.Visible = true;
                PopupPanelClone.Style["display"] = "block";
            }
        }

        protected void LinkButtonNewProject_Click(object sender, EventArgs e)     //Create a new project
        {
            // Reloading without a ProjectName opens the page in add mode.
            Response.Redirect("~/ProjectEdit.aspx", true);  //Refreshes the page to the new project state
        }

        #region Notification Code

        /// <summary>
        /// These links are disabled in add mode by InitialiseAddNewProject, so they only run for an
        /// existing project.
        /// </summary>
        protected void SecureLinkButtonAddProjectAlert_Click(object sender, EventArgs e)
        {
            Response.Redirect(CreateUrlWithProject("~/NotificationEdit.aspx?ProjectName={0}"));  
        }

        protected void SecureLinkButtonCustomiseNotifications_Click(object sender, EventArgs e)
        {
            Response.Redirect(CreateUrlWithProject("~/ProjectTemplateEdit.aspx?ProjectName={0}"));   
        }
        #endregion

        protected void SecureLinkButtonAddTrigger_Click(object sender, EventArgs e)
        {
           
            // Add=true opens the trigger page for a new trigger rather than an existing one.
            Response.Redirect(CreateUrlWithProject("~/TriggerEdit.aspx?Add=true&ProjectName={0}"));  
        }

        protected void SecureLinkButtonAddCondition_Click(object sender, EventArgs e)
        {
            Response.Redirect(CreateUrlWithProject("~/ConditionEdit.aspx?ProjectName={0}"));           
        }

		protected void SecureLinkButtonEditOverrides_Click(object sender, EventArgs e)
		{
			// Opens the per-user override lists whose counts LoadExistingProject shows.
			Response.Redirect(this.CreateUrlWithProject("~/ProjectUserOverrides.aspx?ProjectName={0}"));           				
		}
    }
}
