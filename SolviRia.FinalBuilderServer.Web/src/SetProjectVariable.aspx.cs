/*
 * Lets an admin pick a project variable and give it a value, either adding a new one or editing
 * one already set, talking to the server through a remoting proxy of IFBServerManager. The project
 * name, and in edit mode the variable name and its current value, arrive in Session under
 * "EditProject", "EditProjectVariable" and "EditProjectVariableValue". Page_Load picks the mode
 * from whether a variable name is present, fills the drop-down through ReadVariables, and shows
 * the chosen variable's details through BindVariable. The save, cancel, drop-down and checkbox
 * handlers then act on that state and return to ProjectEdit.aspx.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using SolviRia.FinalBuilderServer.ServerAPI;
using SolviRia.FinalBuilderServer.Remoting;

namespace SolviRia.FinalBuilderServer.Web
{
    public partial class SetProjectVariable : System.Web.UI.Page
    {
        /// <summary>
        /// Not kept in view state: it is reset on every request and set again by Page_Load, which
        /// runs before the click handlers. btnSave_Click depends on it for the add/update choice.
        /// If "EditProject" is empty, Page_Load returns before setting it, so a save falls into the
        /// update branch.
        /// </summary>
        private bool AddingNewVariable;

        #region Event Handlers

        protected void Page_Load(object sender, EventArgs e)
        {
            // Passing true ends the response at once, so nothing below runs for a user who is not
            // an admin.
            if (!CurrentUser.GetIsAdmin(this))
            {
                Response.Redirect("Default.aspx", true);
            }

            // Get the ProjectName
            string projectName = this.Page.Session["EditProject"] as string;
            // Without a project name, no mode is chosen and no controls are filled.
            if (String.IsNullOrEmpty(projectName)) return;

            string variableName = this.Page.Session["EditProjectVariable"] as string;
            // We are in Add Mode
            if (String.IsNullOrEmpty(variableName))
            {
                // Set on postbacks too, not just the first load, so the Save handler on a later
                // request still takes the add branch.
                AddingNewVariable = true;

                if (!IsPostBack)
                {

                    Page.Title = "FinalBuilder Server - Add Project Variable";
                    this.btnSave.Text = "Add";
                    this.lblTitle.Text = "Add Project Variable";


                    SortedList<string, VariableInformation> variables;
                    try
                    {
                        // Passing true for RemoveExisting leaves out variables the project already
                        // sets, so the user can only add ones that are still unset. The checkbox
                        // decides whether macro variables are listed.
                        variables = ReadVariables(projectName, true, CheckBoxIncludeMacro.Checked);
                    }
                    catch (ApplicationException ex) 
                    {
                        lblError.Text = "Could not retrieve variables from the project file: " + ex.Message;
                        return;
                    }

                    if (variables != null)
                    {
                        DropDownListVariables.DataSource = variables.Values;
                        DropDownListVariables.DataBind();

                        // The guard skips binding when the list is empty and nothing is selected.
                        // The count check below handles that case.
                        if (variables.ContainsKey(DropDownListVariables.SelectedValue))
                            BindVariable(variables[DropDownListVariables.SelectedValue]);

                        if (variables.Count == 0)
                        {
                            DropDownListVariables.Enabled = false;
                            // Disabling the list and hiding the details table keeps the user from
                            // saving with no variable chosen.
                            lblError.Text = "Project does not contain any variables that have not been set";
                            BindVariable(null);
                        }
                           
                    }
                    else
                    {
                        lblError.Text = "Could not read variables from Project File.";
                        BindVariable(null);
                    }
                }

            }
                // We are in Edit Mode
            else if (!this.Page.IsPostBack)
            {
                string variableValue = this.Page.Session["EditProjectVariableValue"] as string;

                SortedList<string, VariableInformation> variables;
                try
                {
                    // Do not remove an existing values. 
                    variables = ReadVariables(projectName, false, true);
                }
                catch (ApplicationException ex)
                {
                    lblError.Text = "Could not retrieve variables from the project file: " + ex.Message;
                    return;
                }

                if (variables != null)
                {
                    DropDownListVariables.DataSource = variables.Values;
                    DropDownListVariables.DataBind();
                    // The name from Session is used as a key into the list returned just above.
                    BindVariable(variables[variableName]);
                    DropDownListVariables.SelectedIndex = DropDownListVariables.Items.IndexOf(DropDownListVariables.Items.FindByText(variableName));
                    // The variable is fixed in edit mode, so only its value can change. The macro
                    // checkbox is hidden because it would rebuild the list.
                    DropDownListVariables.Enabled = false;
                    CheckBoxIncludeMacro.Visible = false;

                    // The stored value is shown only when one was passed. Otherwise the text box
                    // keeps what it had.
                    if (!String.IsNullOrEmpty(variableValue))
                        txtValue.Text = variableValue;
                }
                else
                {
                    lblError.Text = "Could not read variables from Project File.";
                    BindVariable(null);
                }
            }
        }

        protected void btnSave_Click(object sender, EventArgs e)
        {
            try
            {
                // A failure creating the proxy is not caught by the inner try blocks, so it goes
                // to the outer catch and ErrorHandler.
                IFBServerManager manager = (IFBServerManager)RemotingHelper.CreateProxy(typeof(IFBServerManager));

                // We are Adding
                if (AddingNewVariable)
                {
                    try
                    {
                        
                        object projName = this.Page.Session["EditProject"];

                        if (projName == null)
                            throw new Exception("EditVariable session value is null");

                        manager.AddProjectVariable(projName.ToString(), DropDownListVariables.SelectedValue, txtValue.Text);
                    }
                    catch (Exception ex)
                    {
                        lblError.Text = "Error adding variable to project: " + ex.Message;
                        return;
                    }
                    // With false the response is not ended at once, so the request finishes
                    // normally instead of aborting the thread.
                    Response.Redirect("ProjectEdit.aspx", false);
                }
                    // We are Editing. 
                else
                {                
                    try
                    {
                        object projName = this.Page.Session["EditProject"];

                        if (projName == null)
                            throw new Exception("EditVariable session value is null");

                        // The old name comes from Session and the new name from the drop-down. The
                        // drop-down is disabled in edit mode, so both are normally the same
                        // variable.
                        manager.UpdateProjectVariable(projName.ToString(), this.Page.Session["EditProjectVariable"].ToString(), DropDownListVariables.SelectedValue, txtValue.Text);
                    }
                    catch (Exception ex)
                    {
                        lblError.Text = "Error updating project variable: " + ex.Message;
                        return;
                    }
                    // Clearing the variable name means the next visit to this page opens in add
                    // mode.
                    Session.Remove("EditProjectVariable");
                    Response.Redirect("ProjectEdit.aspx", false);
                }
            }
            catch (Exception ex)
            {
                ErrorHandler.HandleError("SetProjectVariable.aspx - Save Project Variable", ex, this);
            }
        }

        protected void btnCancel_Click(object sender, EventArgs e)
        {
            // Removing the edited variable name before leaving keeps a later visit from reopening
            // the edit.
            Session.Remove("EditProjectVariable");
            Response.Redirect("ProjectEdit.aspx", true);
        }

        protected void DropDownListVariables_SelectedIndexChanged(object sender, EventArgs e)
        {
            string projectName = this.Page.Session["EditProject"] as string;
            if (String.IsNullOrEmpty(projectName))
                return;

            SortedList<string, VariableInformation> variables;
            try
            {
                // Re-reads the list from the server on every change instead of using a cached
                // copy, so the details match the project file as it is now.
                variables = ReadVariables(projectName, true, CheckBoxIncludeMacro.Checked);
            }
            catch (ApplicationException ex)
            {
                lblError.Text = "Could not retrieve variables from the project file: " + ex.Message;
                return;
            }
            if (variables == null)
            {
                lblError.Text = "Could not read variables from Project File.";
                BindVariable(null);
                return;
            }
            // The selected value is used directly as a key into the freshly read list.
            VariableInformation variable = variables[DropDownListVariables.SelectedValue];
           
            BindVariable(variable);
            
        }

        protected void CheckBoxIncludeMacro_CheckedChanged(object sender, EventArgs e)
        {
            string projectName = this.Page.Session["EditProject"] as string;
            if (String.IsNullOrEmpty(projectName))
                return;
            
            SortedList<string, VariableInformation> variables;
            try
            {
                variables = ReadVariables(projectName, true, CheckBoxIncludeMacro.Checked);
            }
            catch (ApplicationException ex)
            {
                lblError.Text = "Could not retrieve variables from the project file: " + ex.Message;
                return;
            }
            if (variables == null)
            {
                lblError.Text = "Could not read variables from Project File.";
                BindVariable(null);
                return;
            }
            // The list may have been disabled earlier when it came back empty. Re-enabling it lets
            // a macro-inclusive list be used.
            DropDownListVariables.Enabled = true;
            DropDownListVariables.DataSource = variables.Values;
            DropDownListVariables.DataBind();

            if (variables.Count == 0)
            {
                lblError.Text = "Project does not contain any variables that have not been set";
                BindVariable(null);
            }
            else
                lblError.Text = String.Empty;
           
            if (variables.ContainsKey(DropDownListVariables.SelectedValue))
                BindVariable(variables[DropDownListVariables.SelectedValue]);

        }
        
        #endregion

        #region Private Methods

        /// <summary>
        /// A null variable hides the whole details table. Comment and default value rows are hidden
        /// when empty, and the macro row appears only while macros are included in the list.
        /// </summary>
        private void BindVariable(VariableInformation Variable)
        {
            if (Variable == null)
            {
                this.TableVariableInformation.Visible = false;
                return;
            }

            this.TableVariableInformation.Visible = true;

            this.LabelComment.Text = Variable.Comment;
            this.RowComment.Visible = !String.IsNullOrEmpty(Variable.Comment);

            this.LabelDefaultValue.Text = Variable.DefaultValue;
            this.RowDefaultValue.Visible = !String.IsNullOrEmpty(Variable.DefaultValue);

            this.LabelPersistent.Text = Variable.IsPersistent ? "Yes" : "No";

            this.LabelMacro.Text = Variable.IsMacro ? "Yes" : "No";
            // This row follows the checkbox, not the variable itself, so it shows "No" for an
            // ordinary variable only when macros are listed too.
            this.RowMacro.Visible = this.CheckBoxIncludeMacro.Checked;
            
            this.LabelEnvironment.Text = Variable.MakeEnvironment ? "Yes" : "No";

        }

        /// <summary>
        /// Returns the project's variables keyed by name, or null when the server returns none.
        /// With RemoveExisting, each name in the project's VariablesToSet is removed from the list.
        /// For example, with A, B and C defined and B already set, the list holds A and C.
        /// </summary>
        private SortedList<string, VariableInformation> ReadVariables(string ProjectName, bool RemoveExisting, bool IncludeMacro)
        {
            // Read the FBS file
            IFBServerManager manager = (IFBServerManager)RemotingHelper.CreateProxy(typeof(IFBServerManager));

            SortedList<string, VariableInformation> Variables = null;

            Variables = manager.GetProjectVariables(ProjectName, IncludeMacro);
            
            if (Variables != null)
            {
                // Remove the variables that already have been set. 
                if (RemoveExisting)
                {
                    ProjectDef p = manager.GetProject(ProjectName);
                    VariableCollection vars = p.VariablesToSet;

                    foreach (VariableDef v in vars)
                    {
                        // Remove on a SortedList does nothing for a missing key, so names set but
                        // not present in this list are harmless.
                        Variables.Remove(v.Name);
                    }
                }
            }

            return Variables;
        }
        #endregion
    }
}
