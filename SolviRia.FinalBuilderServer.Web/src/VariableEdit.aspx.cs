/*
 * Code-behind for the page that adds a variable to a project's settings, or edits one already
 * chosen. The query string sets the mode: a non-empty "Variable" means editing, "HidePrompts"
 * removes the prompt rows, and "ReturnUrl" gives the page to go back to. On first load, edit mode
 * binds the VariableDef found in session under "EditVariable". Add mode instead lists the
 * project's variables, minus those named in session "PresetVariables". Client script and
 * SetControlEnabledStates keep the prompt and special-type options mutually exclusive. Saving
 * builds or updates a VariableDef, stores it in session under "EditVariable", and redirects back
 * with the variable name appended.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.UI.WebControls;
using SolviRia.FinalBuilderServer.ServerAPI;
using SolviRia.FinalBuilderServer.Web.Classes;
using SolviRia.FinalBuilderServer.Management.Roles;
using System.Drawing;

namespace SolviRia.FinalBuilderServer.Web
{    
    public partial class VariableEdit : ProjectPage
    {
        #region Fields

        /// <summary>
        /// Filled by the first GetProjectVariables call in the request, and that call's
        /// includeMacro argument decides its contents. Later calls in the same request return this
        /// array unchanged, whatever argument they pass.
        /// </summary>
        private VariableInformation[] _variables;

        #endregion

        protected void Page_Load(object sender, EventArgs e)
        {            
            // When prompts are hidden, the three prompt rows are set invisible on the server, so
            // they are not rendered at all and no script is wired to them.
            if (!HidePrompts)
            {
                RegisterScripts();
            }
            else
            {
                RowPrompt.Visible = false;
                RowPromptType.Visible = false;
                RowAvailableValues.Visible = false;
            }

            if (!IsPostBack)
            {
                GetProject(AuthenticationToken, ProjectName);
                AddSpecialVariableTypes();

                if (IsEditing)
                {
                    // The definition being edited arrives through session state, not through the
                    // query string.
                    var variable = Session["EditVariable"] as VariableDef;
                    if (variable != null)
                    {                        
                        // If the session's definition is for a different name than the query
                        // string, the method returns early. The form is then left unbound.
                        if (!string.Equals(variable.Name, VariableName))
                            return; //Disable update if this is incorrect.

                        BindVariable(variable);
                        if (variable.Prompt != null)
                            BindVariablePrompt(variable.Prompt);
                    }
                }
                else
                {
                    //Get variables from project, bind.
                    var variables = GetProjectVariables(false);
                    DropDownListVariables.DataSource = variables;
                    DropDownListVariables.DataBind();

                    // An empty list means every candidate is already set, so the user is sent
                    // straight back.
                    if (variables.Any())
                        BindVariableInformation(DropDownListVariables.SelectedValue);
                    else
                        Response.Redirect(ReturnUrl); //No new variables to add
                }
            }
            else if (!HidePrompts)
            {
                // On postback the rows' display style is reapplied from the posted checkbox and
                // prompt type, so it matches what the client script showed. The available-values
                // row is shown only for prompt-type values "2" and "5".
                if (CheckBoxPrompt.Checked)
                {
                    RowPromptType.Style["display"] = "table-row";
                    RowAvailableValues.Style["display"] = DropDownListPromptType.SelectedValue == "2" || DropDownListPromptType.SelectedValue == "5" ? "table-row" : "none";
                }
                else
                    RowPromptType.Style["display"] = "none";                
            }
        }

        private void AddSpecialVariableTypes()
        {
            // Clearing first stops duplicate items when the list is refilled.
            DropDownSpecialTypes.Items.Clear();

            // Every enum value except None becomes an item. The text comes from ConvertEnum and
            // the value is the enum name, so Enum.Parse in ButtonSave_Click can turn the selection
            // back into the enum.
            foreach (SpecialVariableType specialVariableType in Enum.GetValues(typeof(SpecialVariableType)))                
                if (specialVariableType != SpecialVariableType.None)                
                    DropDownSpecialTypes.Items.Add(new ListItem(ContentFormatters.ConvertEnum<SpecialVariableType>(specialVariableType),     
                                                                specialVariableType.ToString()));                        
                                
            DropDownSpecialTypes.SelectedIndex = 0;
        }

        private void RegisterScripts()
        {
            // TogglePromptElements shows the prompt-type row when the prompt box is checked. It
            // also shows the values row when the selected option text is 'Drop Down List' or
            // 'Check Box List', and clears and disables the special-type box.
            // ToggleSpecialValueElements unchecks and disables the prompt box and the value text
            // box while the special box is checked, and enables the special-type drop-down only
            // then.
            var script = @"   
    function TogglePromptElements(promptCheckBoxId, typeRowId, typeDropDown, valuesRowId, specialCheckBoxId)
    {
        var promptCheckBox = document.getElementById(promptCheckBoxId);
        var typeRow = document.getElementById(typeRowId);
        var typeDropDown = document.getElementById(typeDropDown);
        var valuesRow = document.getElementById(valuesRowId);                
        var specialCheckBox = document.getElementById(specialCheckBoxId);

        if (promptCheckBox.checked)
        {
            typeRow.style.display = '';
            
            if (typeDropDown.options[typeDropDown.selectedIndex].text == 'Drop Down List' || typeDropDown.options[typeDropDown.selectedIndex].text == 'Check Box List')
            {
                valuesRow.style.display = ''; 
            }
            else
            {
                valuesRow.style.display = 'none';
            } 
            specialCheckBox.disabled = true;
            specialCheckBox.parentNode.disabled = true;
            specialCheckBox.checked = false;
        }
        else
        {            
            specialCheckBox.disabled = false;         
            specialCheckBox.parentNode.disabled = false;
            typeRow.style.display = 'none';
            valuesRow.style.display = 'none';
        }
    }
        
    function ToggleSpecialValueElements(valueTextId, specialCheckBoxId, specialDropDownId, promptCheckBoxId)
    {        
        var valueText = document.getElementById(valueTextId);
        var specialCheck = document.getElementById(specialCheckBoxId);
        var specialDropDown = document.getElementById(specialDropDownId);
        var promptCheckBox = document.getElementById(promptCheckBoxId);
        
        promptCheckBox.checked = promptCheckBox.checked && !specialCheck.checked;
        promptCheckBox.disabled = specialCheck.checked;
        promptCheckBox.parentNode.disabled = promptCheckBox.disabled;

        valueText.disabled = specialCheck.checked;
        specialDropDown.disabled = !specialCheck.checked;
    }
        ";
            // Registering under a fixed type and key emits the script block only once per page.
            Page.ClientScript.RegisterClientScriptBlock(typeof(VariableEdit), "TogglePromptElements", script, true);

            // Client IDs are passed in because the rendered element IDs differ from the server
            // control IDs.
            var promptCheckBoxClick = string.Format(@"TogglePromptElements('{0}', '{1}', '{2}', '{3}','{4}');", CheckBoxPrompt.ClientID, RowPromptType.ClientID, DropDownListPromptType.ClientID, RowAvailableValues.ClientID, CheckBoxSpecialType.ClientID);
            var specialCheckBoxClick = string.Format(@"ToggleSpecialValueElements('{0}', '{1}', '{2}', '{3}');", TextBoxValue.ClientID, CheckBoxSpecialType.ClientID, DropDownSpecialTypes.ClientID, CheckBoxPrompt.ClientID);

            // InputAttributes puts the handler on the checkbox input itself rather than on its
            // wrapper. Each handler runs both functions, so either change updates both groups of
            // controls.
            CheckBoxPrompt.InputAttributes.Add("onclick", string.Format("{0};{1}", promptCheckBoxClick, specialCheckBoxClick));
            DropDownListPromptType.Attributes.Add("onchange", string.Format("{0};{1}", promptCheckBoxClick, specialCheckBoxClick));
            // The special checkbox runs its own function first, so the prompt box is already
            // unchecked when the prompt function reads it.
            CheckBoxSpecialType.Attributes.Add("onclick", string.Format("{0};{1}", specialCheckBoxClick, promptCheckBoxClick));
        }

        protected override Permission[] RequiredPermissions
        {
            // Editing an existing definition needs ModifyDefinedVariables; adding a new one needs
            // DefineVariable.
            get { return IsEditing ? new[] { Permission.ModifyDefinedVariables } : new[] { Permission.DefineVariable }; }
        }

        /// <summary>
        /// Binds a variable to the controls
        /// </summary>
        private void BindVariable(VariableDef variable)
        {            
            // The variable's name becomes the only item and the list is locked, so the name cannot
            // change while editing.
            DropDownListVariables.Items.Add(new ListItem(variable.Name, variable.Name));
            DropDownListVariables.Enabled = false;

            BindVariableInformation(variable.Name);            
            CheckBoxActive.Checked = variable.IsActive;
            TextBoxValue.Text = variable.Value;

            BindVariablePrompt(variable.Prompt);
            CheckBoxSpecialType.Checked = variable.SpecialVariable != SpecialVariableType.None;
            if (variable.SpecialVariable != SpecialVariableType.None)
                DropDownSpecialTypes.SelectedValue = variable.SpecialVariable.ToString();

            // Runs last, so the enabled states follow the checkboxes just bound.
            SetControlEnabledStates();
        }

        /// <summary>
        /// Server-side mirror of the client script rules. For example, with special type checked
        /// and prompt unchecked, the prompt box and value box are disabled, while the special box
        /// and special drop-down stay enabled. With prompt checked, the special box is disabled.
        /// </summary>
        private void SetControlEnabledStates()
        {
            CheckBoxPrompt.Enabled = !CheckBoxSpecialType.Checked || CheckBoxPrompt.Checked;
            TextBoxValue.Enabled = !CheckBoxSpecialType.Checked;            

            CheckBoxSpecialType.Enabled = !CheckBoxPrompt.Checked;
            DropDownSpecialTypes.Enabled = CheckBoxSpecialType.Checked;
        }

        /// <summary>
        /// Finds the Variable from the project, and binds it to the text data
        /// </summary>
        private void BindVariableInformation(string variable)
        {
            // A null or empty name skips the lookup but still refreshes the enabled states.
            if (!string.IsNullOrEmpty(variable))
            {
                // The lookup ignores case and uses the cached list. An unmatched name leaves the
                // labels as they were.
                var varInfo = Array.Find(GetProjectVariables(true), variableInfo => string.Equals(variableInfo.Name, variable, StringComparison.InvariantCultureIgnoreCase));                  
                if (varInfo != null)
                {
                    // Empty comments and default values show "None" in silver rather than a blank
                    // label.
                    if (string.IsNullOrEmpty(varInfo.Comment))
                    {
                        LabelComment.Text = "None";
                        LabelComment.ForeColor = Color.Silver;
                    }
                    else
                        LabelComment.Text = varInfo.Comment;
                    
                    if (string.IsNullOrEmpty(varInfo.DefaultValue))
                    {
                        LabelDefaultValue.Text = "None";
                        LabelDefaultValue.ForeColor = Color.Silver;
                    }
                    else
                        LabelDefaultValue.Text = varInfo.DefaultValue;

                    // Boolean flags appear as their ToString text, "True" or "False".
                    LabelEnvironment.Text = varInfo.MakeEnvironment.ToString();
                    LabelPersistent.Text = varInfo.IsPersistent.ToString();                    

                    LabelPersistentWarning.Visible = varInfo.IsPersistent;
                    LabelMacroWarning.Visible = varInfo.IsMacro;

                }
            }

            SetControlEnabledStates();
        }

        /// <summary>
        /// Binds the prompt to the controls
        /// </summary>
        private void BindVariablePrompt(VariablePrompt prompt)
        {
            // A null prompt leaves the prompt controls untouched.
            if (prompt != null)
            {
                CheckBoxPrompt.Checked = true;

                RowPromptType.Style["display"] = "table-row";

                // The prompt type's items are matched on the enum's integer value as text, for
                // example "2", not on its name.
                DropDownListPromptType.SelectedIndex = DropDownListPromptType.Items.IndexOf(DropDownListPromptType.Items.FindByValue(((int)prompt.PromptType).ToString()));
                if (prompt.PromptType == VariablePromptType.DropDownList || prompt.PromptType == VariablePromptType.CheckBoxList)
                {
                    RowAvailableValues.Style["display"] = "table-row";
                    TextBoxAvailableValues.Text = prompt.Values;
                }
            }
        }

        #region Properties

        public string VariableName
        {
            get { return Request.QueryString["Variable"]; }
        }

        public bool IsEditing
        {
            // Editing mode is chosen whenever the "Variable" query value is non-empty.
            get { return !string.IsNullOrEmpty(Request.QueryString["Variable"]); }
        }

        public string ReturnUrl
        {
            // Falls back to ReturnURL when the query value is missing or fails IsLocalUrl.
            get
            {
                var url = Request.QueryString["ReturnUrl"];
                return string.IsNullOrEmpty(url) || !IsLocalUrl(url) ? ReturnURL : url;
            }
        }

        private static bool IsLocalUrl(string url)
        {
            Uri uri;
            var trimmed = url.Trim();
            return Uri.TryCreate(trimmed, UriKind.Relative, out uri) && !trimmed.StartsWith("//") && !trimmed.StartsWith("/\\") && !trimmed.StartsWith("\\");
        }

        public bool HidePrompts
        {
            get
            {
                bool result;
                // A missing or unparsable value counts as false; bool.TryParse accepts "true" in
                // any letter case.
                return bool.TryParse(Request.QueryString["HidePrompts"], out result) ? result : false;
            }
        }

        #endregion

        #region Methods        

        public VariableInformation[] GetProjectVariables(bool includeMacro)
        {
            if (_variables == null)
            {                
                VariableInformation[] variables = null;
                // A load failure is reported on the page instead of thrown, and then the
                // empty-array branch below is cached.
                try
                {                    
                    variables = BuildServer.GetProjectVariables(ProjectName, includeMacro);                                       
                }
                catch (Exception ex)
                {
                    LabelError.Text = "Could not load project variables: " + ex.Message;                  
                }

                if (variables == null)
                {
                    _variables = new VariableInformation[0];
                    return _variables;
                }

                var filteredVars = new List<VariableInformation>(variables);

                //Remove presetvariables
                if (Session["PresetVariables"] != null)
                {
                    // Variables already set on the project, held in session, are removed by
                    // case-insensitive name, so they cannot be added twice.
                    var inUseVariables = Session["PresetVariables"] as VariableCollection;
                    if (inUseVariables != null)
                    {
                        foreach (var variable in inUseVariables)
                        {
                            filteredVars.RemoveAll(info => string.Equals(info.Name, variable.Name, StringComparison.InvariantCultureIgnoreCase));
                        }
                    }
                }

                // Sorted with the element type's default comparison before caching.
                filteredVars.Sort();

                _variables = filteredVars.ToArray();
            }

            return _variables;
        }


        #endregion

        protected void DropDownListVariables_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Refreshes the comment, default value and warning labels for the newly chosen
            // variable.
            BindVariableInformation(DropDownListVariables.SelectedValue);
        }

        protected void ButtonCancel_Click(object sender, EventArgs e)
        {
            // The pending definition is removed from session before leaving, so cancelling stores
            // nothing.
            Session.Remove("EditVariable");
            Response.Redirect(ReturnUrl);
        }

        protected void ButtonSave_Click(object sender, EventArgs e)
        {            
            VariableDef variable;

            var variableName = VariableName;

            if (IsEditing)
            {
                var project = GetProject(AuthenticationToken, ProjectName);
                // If the project does not yet set this variable, a new definition is built, but
                // only if the project still defines it. If it does set it, the existing definition
                // object is changed in place.
                if (!project.VariablesToSet.Contains(VariableName))
                {
                    var variables = GetProjectVariables(true);
                    var variableExists = Array.Exists(variables, variableInfo => string.Equals(variableInfo.Name, variableName, StringComparison.InvariantCultureIgnoreCase));

                    if (variableExists)
                        variable = new VariableDef(variableName, TextBoxValue.Text, CheckBoxActive.Checked);
                    else
                    {
                        LabelError.Text = string.Format("Could not save changes to the variable named '{0}' as the variable no longer exists in the project.", HttpUtility.HtmlEncode(variableName));
                        return;
                    }
                }
                else
                {                
                    variable = project.VariablesToSet[VariableName];
                    variable.IsActive = CheckBoxActive.Checked;
                    variable.Value = TextBoxValue.Text;
                }
            }
            else
            {
                // In add mode the name comes from the drop-down, since the query string has none.
                variable = new VariableDef(DropDownListVariables.SelectedValue, TextBoxValue.Text, CheckBoxActive.Checked);
                variableName = DropDownListVariables.SelectedValue;
            }

            // The object goes into session before its prompt and special type are assigned.
            // Session holds the same reference, so those later assignments are part of what is
            // stored.
            Session["EditVariable"] = variable;            
            variable.Prompt = ConfigurePrompt();
            variable.SpecialVariable = CheckBoxSpecialType.Checked ? (SpecialVariableType)Enum.Parse(typeof(SpecialVariableType), DropDownSpecialTypes.SelectedValue) : SpecialVariableType.None;                
            // The name is appended with "&", which assumes ReturnUrl already has a query string.
            // For example, "ProjectEdit.aspx?Project=A" and "My Var" give
            // "ProjectEdit.aspx?Project=A&VariableName=My+Var".
            Response.Redirect(string.Format("{0}&VariableName={1}", ReturnUrl, HttpUtility.UrlEncode(variableName)), true);
        }        

        /// <summary>
        /// Configures a prompt based off the user selection
        /// </summary>
        private VariablePrompt ConfigurePrompt()
        {
            // No prompt is built when prompts are hidden, even if the checkbox posted as checked.
            if (!HidePrompts && CheckBoxPrompt.Checked)
            {
                // The selected value is the enum's integer as text, and Enum.Parse accepts that
                // form.
                var promptType = (VariablePromptType)Enum.Parse(typeof(VariablePromptType), DropDownListPromptType.SelectedValue);
                var prompt = new VariablePrompt(promptType);

                if (promptType == VariablePromptType.DropDownList || promptType == VariablePromptType.CheckBoxList)
                    prompt.Values = TextBoxAvailableValues.Text;

                return prompt;
            }

            return null; //Don't want a prompt, so return null.
        }
    }
}
