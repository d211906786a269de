/*
 * Lets a user list, add, edit and delete the project variables set on the host page, which
 * supplies them through the GetVariablesToSet event. Adding or editing does not happen in place:
 * the control puts the current variables or the chosen variable into Session and redirects to
 * VariableEdit.aspx. When that page sends the user back, the first non-postback load reads
 * Session["EditVariable"] and raises VariableCreate or VariableModify. It then clears both session
 * keys and binds the grid. Deletes raise VariableDelete and rebind at once. Known project
 * variables are read lazily from the build server and used to decide whether the Add panel shows.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using SolviRia.FinalBuilderServer.ServerAPI;
using SolviRia.FinalBuilderServer.Web.Classes;
using SolviRia.FinalBuilderServer.Web.SecureControls;
using SolviRia.FinalBuilderServer.Management.Roles;

namespace SolviRia.FinalBuilderServer.Web.UserControls.ProjectVariableEditor
{
    [ViewStateModeById]
    public class ucInlineVariableEditor : UserControl
    {
        /// <summary>
        /// Checked in RowDataBound to show the edit and delete columns; if left unset, the check is
        /// made against a default Permission value.
        /// </summary>
        private Permission _editPermission;
        private Permission _deletePermission;
        /// <summary>
        /// When true, adds HidePrompts=true to the edit page URL and hides grid column 5.
        /// </summary>
        private bool _disablePrompts;

        protected GridView gvSetProjVariables;
        protected Label lblError;
        protected Panel PanelAddVariable;
        protected SecureImageButton SecureImageButtonAddVariable;
        protected SecureLinkButton SecureLinkButtonAddVariable;
        protected HtmlGenericControl spanEnabled;
        protected Label lblEnabled;
        protected Label lblDisabled;

		#region Public Events

        /// <summary>
        /// Raised to fill a VariableCollectionEventArgs with the variables currently set; every
        /// load, delete and redirect depends on the host handling it.
        /// </summary>
        public event EventHandler<VariableCollectionEventArgs> GetVariablesToSet;
        public event EventHandler<VariableChangeEventArgs> VariableDelete;
        public event EventHandler<VariableChangeEventArgs> VariableModify;
        public event EventHandler<VariableChangeEventArgs> VariableCreate;
		#endregion



        protected void Page_Load(object sender, EventArgs e)
        {
            // A disabled control binds nothing, because the Enabled setter has already hidden the
            // grid.
            if (!Enabled)
            {
                return;
            }

            VariableCollectionEventArgs variableArgs = new VariableCollectionEventArgs();
            if(!this.Page.IsPostBack)
            {
                string variableName = Request.QueryString["VariableName"];
                // The VariableName query value together with a VariableDef in
                // Session["EditVariable"] marks a return from the edit page.
                if(!string.IsNullOrEmpty(variableName) && Session["EditVariable"] != null)
                {
                    VariableDef trycreatevar = Session["EditVariable"] as VariableDef;
                    if(trycreatevar != null)
                    {
                        GetVariablesToSet(this, variableArgs);

                        // A name already in the set collection means the variable was edited; any
                        // other name is treated as a new variable.
                        if (variableArgs.Variables != null && variableArgs.Variables.Contains(variableName))
                        {
                            if (VariableModify != null)
                            {
                                VariableModify(this, new VariableChangeEventArgs(trycreatevar));
                            }
                        }
                        else
                        {
                            //Variable was created -- so fire the event
                            if (VariableCreate != null)
                            {
                                VariableCreate(this, new VariableChangeEventArgs(trycreatevar));
                            }
                        }
                    }
                }


                //remove any session based variables (setting it is required elsewhere)
                Session.Remove("PresetVariables");
                // Clearing both keys means a refresh of this page cannot raise the create or
                // modify event a second time.
                Session.Remove("EditVariable");

                // The variables are requested again after the create or modify handlers have run,
                // so the grid binds to the collection the host now supplies.
                GetVariablesToSet(this, variableArgs);

                // The Add panel is shown only while some known project variable is still missing
                // from the set collection.
                PanelAddVariable.Style["display"] = HasUnsetVariables(variableArgs) ? "block" : "none";

                gvSetProjVariables.DataSource = variableArgs.Variables;
                gvSetProjVariables.DataBind();
            }
        }

        protected void gvSetProjVariables_RowDataBound(object sender, GridViewRowEventArgs e)
        {
            CommonPage page = (CommonPage)this.Page;
            // Runs once for each bound row but always sets the same values; columns 0 and 1 are
            // the edit and delete columns in the markup.
            gvSetProjVariables.Columns[0].Visible = page.IsAuthorized(_editPermission);
			gvSetProjVariables.Columns[1].Visible = page.IsAuthorized(_deletePermission);
        }

        protected void gvSetProjVariables_RowDeleting(object sender, GridViewDeleteEventArgs e)
        {
				try
				{
					// The first data key of the row is taken as the variable name; only that name
					// is used to build the VariableDef passed to delete handlers.
					string variableName = gvSetProjVariables.DataKeys[e.RowIndex].Values[0] as string;

                    if (VariableDelete != null)
                    {
                        VariableDelete(this, new VariableChangeEventArgs(new VariableDef(variableName,null,false)));
                    }

                    VariableCollectionEventArgs args = new VariableCollectionEventArgs();
                    GetVariablesToSet(this, args);

                    PanelAddVariable.Style["display"] = HasUnsetVariables(args) ? "block" : "none";
                    gvSetProjVariables.DataSource = args.Variables;
                    gvSetProjVariables.DataBind();
				}
				catch (Exception exc)
				{
					// Any failure in the delete handlers or the rebind is shown here instead of
					// being thrown to the page.
					lblError.Text = "Error deleting project variable : " + exc.Message;
				}
        }

        protected void gvSetProjVariables_RowEditing(object sender, GridViewEditEventArgs e)
        {
			string variableName = gvSetProjVariables.DataKeys[e.NewEditIndex].Values[0] as string;
            // The redirect ends the request, so the grid never enters its own edit mode.
            PostBackAddEditVariable(variableName);
        }


        /// <summary>
        /// Cached for the life of this control instance, which is one request.
        /// </summary>
        VariableInformation[] _knownVariables = null;
        private VariableInformation[] KnownVariables
        {
            get
            {
                //lazily load the Known Variables only once
                if(_knownVariables == null)
                {
                    try
                    {
                        _knownVariables = CommonPage.BuildServer.GetProjectVariables(ProjectPage.GetProjectName(Page), false);
                    }
                    catch
                    {
                        // On failure the cache stays null, so the next access asks the server
                        // again, and callers treat null as "could not read".
                        return null;
                    }
                }
                return _knownVariables;
            }
        }

        protected string GetVariableComment(object variableName)
        {
            string varNameString = variableName as string;
            if (KnownVariables != null)
            {
                foreach (VariableInformation variableInfo in KnownVariables)
                {
                    // The match ignores case, so "buildnumber" finds the comment of "BuildNumber";
                    // if nothing matches, or the known variables can't be read, an empty string is
                    // returned.
                    if (string.Equals(variableInfo.Name, varNameString, StringComparison.InvariantCultureIgnoreCase))
                    {
                        return variableInfo.Comment;
                    }
                }
            }
            return string.Empty;
        }

        protected void SecureLinkButtonAddVariable_Click(object sender, EventArgs e)
        {
            PostBackAddEditVariable(null);
        }

        /// <summary>
        /// A null or empty name means add: the whole current set goes into
        /// Session["PresetVariables"]. Any other name means edit: that VariableDef goes into
        /// Session["EditVariable"] and a Variable parameter is added to the URL.
        /// </summary>
        private void PostBackAddEditVariable(string variableName )
        {
            string varnamestring = string.Empty;

            VariableCollectionEventArgs args = new VariableCollectionEventArgs();
            GetVariablesToSet(this, args);
            if (string.IsNullOrEmpty(variableName))
            {
                Session["PresetVariables"] = args.Variables;
            } else
            {
                Session.Remove("PresetVariables");
                Session["EditVariable"] = args.Variables[variableName];
                varnamestring += string.Format("Variable={0}&", HttpUtility.UrlEncode(variableName));
            }

            // The host page must be a ProjectPage; this cast is not guarded.
            ProjectPage page = (ProjectPage)this.Page;
            string projectNameString = "ProjectName=" + HttpUtility.UrlEncode(page.ProjectName);
            string triggerString = "";
            try
            {
                // On pages that are not TriggerEdit this cast throws, the catch swallows it, and
                // no trigger part is added.
                TriggerEdit triggerPage = (TriggerEdit)page;
                triggerString = HttpUtility.UrlEncode("&Trigger=" + triggerPage.TriggerName);
            }
            catch (Exception)
            {
              //not really important.
            }

            // Editing "X" in project "P" with prompts disabled gives
            // "~/VariableEdit.aspx?Variable=X&ProjectName=P&HidePrompts=true&ReturnUrl=" followed
            // by the encoded path and "?ProjectName=P", plus any trigger part.
            string variableEditPageUrl = string.Format("~/VariableEdit.aspx?{0}{1}&{2}ReturnUrl={3}{4}", varnamestring, projectNameString, (_disablePrompts ? "HidePrompts=true&" : string.Empty), HttpUtility.UrlEncode(Request.Url.AbsolutePath + "?" + projectNameString), triggerString);
            Response.Redirect(variableEditPageUrl, true);
        }

        #region Public Properties

        #region Designer Properties
        /// <summary>
        /// Enable or Disable the Add Variables action.
        /// </summary>
        public bool Enabled
        {
            // The image button's Enabled flag holds the state; the setter also switches the
            // related controls and the disabled label.
            get { return SecureImageButtonAddVariable.Enabled; }
            set
            {
                SecureImageButtonAddVariable.Enabled = value;
                SecureLinkButtonAddVariable.Visible = value;
                spanEnabled.Visible = value;
                lblError.Visible = value;
                lblDisabled.Visible = !value;
                gvSetProjVariables.Visible = value;
            }
        }

        /// <summary>
        /// Gets or Sets the disabled Text
        /// </summary>
        public string DisabledText
        {
            get { return lblDisabled.Text; }
            set { lblDisabled.Text = value; }
        }

        /// <summary>
        /// Gets or sets the enabled Text
        /// </summary>
        public string EnabledText
        {
            get { return lblEnabled.Text; }
            set { lblEnabled.Text = value; }
        }
        /// <summary>
        /// Gets or Sets the Add Permission as an array. There is no Permission Array for this control ( no facility to disable)
        /// </summary>
        public Permission AddPermission
        {
            // Returns the first permission of the link button only; the setter gives both add
            // buttons a one-element array holding the same permission.
            get { return SecureLinkButtonAddVariable.Permissions[0]; }
            set
            {
                SecureLinkButtonAddVariable.Permissions = new Permission[] { value };
				SecureImageButtonAddVariable.Permissions = new Permission[] { value };
            }
        }

        /// <summary>
        /// Get or Set the Permission to edit a Variable
        /// </summary>
        public Permission EditPermission
        {
            get { return _editPermission; }
            set { _editPermission = value; }
        }

        /// <summary>
        /// Get or Set the permission to delete a variable
        /// </summary>
        public Permission DeletePermission
        {
            get { return _deletePermission; }
            set { _deletePermission = value; }
        }
        #endregion

        protected string GetActiveImage(object active)
        {
            bool act;
            // A value that does not parse as a boolean leaves act false, so the cross image is
            // shown.
            Boolean.TryParse(active.ToString(), out act);
            return act ? "~/images/Tick.gif" : "~/images/Cross.gif";
        }

        public bool DisablePrompts
        {
            get
            {
                return _disablePrompts;
            }
            set
            {
                _disablePrompts = value;
            }
        }

        /// <summary>
        /// Returns true as soon as one known project variable is missing from the set collection.
        /// For example, with known {A, B} and set {A}, it returns true at B. As side effects, it
        /// sets the enabled text when the project has no variables, and shows the error label when
        /// they can't be read.
        /// </summary>
        public bool HasUnsetVariables(VariableCollectionEventArgs setVariableArgs)
        {
            //if variables == null there has been a failure
            if (KnownVariables != null)
            {
                //If there are no known variables, dont show the table row
                if (KnownVariables.Length == 0)
                {
                    lblEnabled.Text =
                        "The project does not contain any variables which can be set.";


                    return false;
                }
                else
                {
                    foreach (VariableInformation projectVariable in KnownVariables)
                    {
                        if (!setVariableArgs.Variables.Contains(projectVariable.Name))
                        {
                            return true;
                        }
                    }

                }
            }
            else
            {
                //No Variables Could be read from the project -- not good.
                lblError.Visible = true;
                lblError.Text = "Could not read variables from project file.";
                return false;
            }

            return false;
        }


        public string GetPromptImage(object dataItem)
        {
            // Items that are not a VariableDef get no image; a VariableDef gets a tick if it has a
            // prompt and a cross if not.
            VariableDef def = dataItem as VariableDef;
            if (def != null)
            {
                if (def.Prompt != null)
                {
                    return "~/images/Tick.gif";
                } else
                {
                    return "~/images/Cross.gif";
                }
            }
            return string.Empty;
        }

        protected void gvSetProjVariables_DataBound(object sender, EventArgs e)
        {
            if (DisablePrompts)
            {
                // Column 5 is the prompt column in the markup; if the markup columns are
                // reordered, this index must change too.
                gvSetProjVariables.Columns[5].Visible = false;
            }

        }
        #endregion
    }
}
