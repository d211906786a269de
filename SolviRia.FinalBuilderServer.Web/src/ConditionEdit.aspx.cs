/*
 * Runs a page for creating a trigger condition or editing one named by the "Id" query value, and
 * saves it back through CommonPage.BuildServer. Page_Load wires client-side toggles, fills the
 * type and trigger lists on first load, then fills the form from the stored condition when
 * editing. On every request it loads the type-specific user control into
 * PlaceHolderConditionControl, so ButtonSave_Click can find that control and have it write its own
 * fields. Scope, action and delay are mapped between the radio buttons and the condition's
 * Triggers, Scope, Action and QueueDelay.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using SolviRia.FinalBuilderServer.Conditions;
using SolviRia.FinalBuilderServer.ServerAPI;
using SolviRia.FinalBuilderServer.Web.Classes;

namespace SolviRia.FinalBuilderServer.Web
{
	/// <summary>
	/// Provides an interface for editing and creating a trigger condition.
	/// </summary>
	public partial class ConditionEdit : Classes.ProjectPage
	{
		/// <summary>
		/// Loads the page and prepares controls for action.
		/// </summary>
		protected void Page_Load(object sender, EventArgs e)
		{
			// Clicking Postpone shows the delay span and turns on both delay validators in the
			// browser; Ignore below hides the span and turns them off, so a delay is only demanded
			// when postponing.
			RadioButtonPostpone.Attributes.Add
			(
				"onclick",
				String.Format("toggleElement('{0}', '{1}', 'inline'); toggleValidation('{2}', true); toggleValidation('{3}', true)", SpanPostponeBuild.ClientID, RadioButtonPostpone.ClientID, RequiredFieldValidatorDelay.ClientID, RangeValidatorDelay.ClientID)
			);

			RadioButtonIgnore.Attributes.Add
			(
				"onclick",
				String.Format("toggleElement('{0}', '{1}', 'inline'); toggleValidation('{2}', false); toggleValidation('{3}', false)", SpanPostponeBuild.ClientID, RadioButtonPostpone.ClientID, RequiredFieldValidatorDelay.ClientID, RangeValidatorDelay.ClientID)
			);

			// Each of the three scope radios runs the same toggle, which shows
			// PanelSelectedTriggers only while RadioButtonSelectedTriggers is checked.
			RadioButtonAllTriggers.Attributes.Add
			(
				"onclick",
				String.Format("toggleElement('{0}', '{1}', 'block')", PanelSelectedTriggers.ClientID, RadioButtonSelectedTriggers.ClientID)
			);

			RadioButtonAllTriggersAndUsers.Attributes.Add
			(
				"onclick",
				String.Format("toggleElement('{0}', '{1}', 'block')", PanelSelectedTriggers.ClientID, RadioButtonSelectedTriggers.ClientID)
			);
			
			RadioButtonSelectedTriggers.Attributes.Add
			(
			    "onclick",
				String.Format("toggleElement('{0}', '{1}', 'block')", PanelSelectedTriggers.ClientID, RadioButtonSelectedTriggers.ClientID)
			);

			if (!IsPostBack)
			{
				// The trigger list must be bound before BindCondition, which marks its items as
				// selected.
				BindAvailableConditions();
				BindProjectTriggers();

				if (IsEditing)
				{
					BindCondition();
				}
				else
				{
                    // On a new condition the control for the type list's default selection is
                    // shown straight away.
                    LoadInhibitorControl(DropDownListType.SelectedValue);
				}

				TextBoxName.Focus();
			}
			else
			{
				// A control added in code does not survive a request, so it is added again on each
				// postback before the click handlers look for it.
				LoadInhibitorControl(DropDownListType.SelectedValue);
			}

            // The server repeats the client toggles here, so after a postback the visible span,
            // panel and enabled validators match the checked radios.
            SpanPostponeBuild.Style["display"] = RadioButtonPostpone.Checked ? "inline" : "none";
            PanelSelectedTriggers.Style["display"] = RadioButtonSelectedTriggers.Checked ? "block" : "none";
			RequiredFieldValidatorDelay.Enabled = RadioButtonPostpone.Checked;
			RangeValidatorDelay.Enabled = RadioButtonPostpone.Checked;
		}

		/// <summary>
		/// Binds the project triggers.
		/// </summary>
		private void BindProjectTriggers()
		{
			ProjectDef project = GetProject(AuthenticationToken, ProjectName);
			ListBoxTriggers.DataSource = project.Triggers;
			ListBoxTriggers.DataBind();
		}

		/// <summary>
		/// Binds the condition.
		/// </summary>
		private void BindCondition()
		{
			// The radios are set from the stored Action here and set again in the switch below.
			ConditionDef condition = CommonPage.BuildServer.GetCondition(AuthenticationToken, ProjectName, InhibitorId);
			TextBoxName.Text = condition.Name;
            TextBoxDescription.Text = condition.Description;
            CheckBoxActive.Checked = condition.Active;
			// Behaviour
			RadioButtonIgnore.Checked = (condition.Action == ConditionAction.Discard);
			RadioButtonPostpone.Checked = (condition.Action == ConditionAction.Queue);

			// Scope
			if (condition.Triggers.Contains("*"))
			{
				switch (condition.Scope)
				{
					case ConditionScope.Triggers:
						RadioButtonAllTriggers.Checked = true;
						RadioButtonAllTriggersAndUsers.Checked = false;
						RadioButtonSelectedTriggers.Checked = false;
						break;
					case ConditionScope.TriggersAndUsers:
						RadioButtonAllTriggers.Checked = false;
						RadioButtonAllTriggersAndUsers.Checked = true;
						RadioButtonSelectedTriggers.Checked = false;
						break;
				}
			}
			else
			{
				// Only listed trigger names are marked; a stored name with no matching item is
				// skipped.
				RadioButtonSelectedTriggers.Checked = true;
				RadioButtonAllTriggers.Checked = false;
				
				// which ones are selected
				foreach (string triggerName in condition.Triggers)
				{
					ListItem item = ListBoxTriggers.Items.FindByValue(triggerName);
					if (item != null)
					{
						item.Selected = true;
					}
				}
			}
			
			switch (condition.Action)
			{
				case ConditionAction.Discard:
					RadioButtonIgnore.Checked = true;
					RadioButtonPostpone.Checked = false;
					break;
				case ConditionAction.Queue:
					RadioButtonIgnore.Checked = false;
					RadioButtonPostpone.Checked = true;

					// The delay might be too long to be displayed in full, use a simplified version if that is the case
					TimeSpan timespan = TimeSpan.FromDays(999);
					if (condition.QueueDelay >= 0 && condition.QueueDelay < timespan.TotalMinutes)
					{
						timespan = TimeSpan.FromMinutes(condition.QueueDelay);
					}
				
					// The largest whole unit is chosen: 2880 minutes gives "2" Days, 120 gives "2"
					// Hours, 90 gives "90" Minutes.
					if ((timespan.TotalMinutes % 1440) == 0)
					{
						TextBoxDelay.Text = timespan.TotalDays.ToString();
						DropDownListUnits.SelectedIndex = DropDownListUnits.Items.IndexOf(DropDownListUnits.Items.FindByText("Days"));
					}
					else if ((timespan.TotalMinutes % 60) == 0)
					{
						TextBoxDelay.Text = timespan.TotalHours.ToString();
						DropDownListUnits.SelectedIndex = DropDownListUnits.Items.IndexOf(DropDownListUnits.Items.FindByText("Hours"));
					}
					else
					{
                        TextBoxDelay.Text = timespan.TotalMinutes.ToString();
						DropDownListUnits.SelectedIndex = DropDownListUnits.Items.IndexOf(DropDownListUnits.Items.FindByText("Minutes"));
					}
					break;
			}
			
			DropDownListType.SelectedIndex = DropDownListType.Items.IndexOf(DropDownListType.Items.FindByValue(condition.DisplayName));
			
			if (IsEditing)
			{
				// The type cannot be changed while editing, because the control loaded below is
				// chosen by the stored DisplayName.
				DropDownListType.Enabled = false;
			}

			ITriggerConditionUserControl control = LoadInhibitorControl(condition.DisplayName);
            if (control != null)
            {
                control.LoadValues(condition);
            }
		}

		/// <summary>
		/// Retrieves and binds available conditions.
		/// </summary>
		private void BindAvailableConditions()
		{
		    DropDownListType.DataSource = CommonPage.BuildServer.GetTriggerConditionRegistry().GetAvailableNames();
		    DropDownListType.DataBind();
		}

		/// <summary>
		/// Gets the required permissions.
		/// </summary>
		protected override Management.Roles.Permission[] RequiredPermissions
		{
			get
			{
				// Three permissions are listed for this page.
				return new Management.Roles.Permission[] { Management.Roles.Permission.ViewProjects, Management.Roles.Permission.ModifyConditions, Management.Roles.Permission.CreateConditions };
			}
		}

        /// <summary>
		/// Gets a value indicating whether this instance is editing.
		/// </summary>
		/// <value><c>true</c> if this instance is editing; otherwise, <c>false</c>.</value>
		public bool IsEditing
		{
			get
			{
                // True when the query string has a non-empty "Id".
                return (!String.IsNullOrEmpty(Request.QueryString["Id"]));
			}
		}

	    /// <summary>
		/// Gets the inhibitor id.
		/// </summary>
		/// <value>The inhibitor id.</value>
		public Guid InhibitorId
		{
			get
			{
				try
				{
					return new Guid(Request.QueryString["Id"]);
				}
				catch
				{
					// A missing or unreadable Id sends the user to Default.aspx.
					Response.Redirect("~/Default.aspx");
				    return Guid.Empty;
				}
			}
		}

		/// <summary>
		/// Loads the inhibitor control into the page and returns an updatable user control to the caller.
		/// </summary>
		/// <param name="displayName">Display name of the condition type.</param>
		public ITriggerConditionUserControl LoadInhibitorControl(string displayName)
		{
			// With no type name, no control is loaded and null is returned.
			if (String.IsNullOrEmpty(displayName))
			{
				return null;
			}

			Control control = LoadControl(CommonPage.BuildServer.GetTriggerConditionRegistry().GetControlPath(displayName));

			if (control != null)
			{
				// The ID comes from the display name's hash, so the same type gets the same ID on
				// each request and its posted values reach it again.
				control.ID = String.Format("InhibitorEditControl_{0}", displayName.GetHashCode());
				PlaceHolderConditionControl.Controls.Add(control);
			}
			// Null is returned if the loaded control does not implement
			// ITriggerConditionUserControl.
			return control as ITriggerConditionUserControl;
		}

		/// <summary>
		/// Gets the inhibitor control.
		/// </summary>
		private ITriggerConditionUserControl GetInhibitorControl()
		{
			// Page_Load has already added at most one control here before any click handler runs,
			// so the first child is the type's editor.
			if (PlaceHolderConditionControl.Controls.Count > 0)
			{
			    return PlaceHolderConditionControl.Controls[0] as ITriggerConditionUserControl;
			}
			return null;
		}

		/// <summary>
		/// Handles the Click event of the ButtonCancel control.
		/// </summary>
		/// <param name="sender">The source of the event.</param>
		/// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
		protected void ButtonCancel_Click(object sender, EventArgs e)
		{
		    // Leaves the page without saving.
		    Response.Redirect(ReturnURL, true);
		}

		/// <summary>
		/// Handles the Click event of the ButtonSave control.
		/// </summary>
		/// <param name="sender">The source of the event.</param>
		/// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
		protected void ButtonSave_Click(object sender, EventArgs e)
		{
			ConditionDef condition;
						
			if (IsEditing)
			{				
				// Editing starts from the stored condition, so values the form does not show are
				// kept.
				condition = CommonPage.BuildServer.GetCondition(AuthenticationToken, ProjectName, InhibitorId);
			}
			else
			{
				// A new condition is created by the registry for the selected type.
				condition = CommonPage.BuildServer.GetTriggerConditionRegistry().CreateNew(DropDownListType.SelectedValue);
			}
			
			condition.Name = TextBoxName.Text;
			condition.Description = TextBoxDescription.Text;
            condition.Active = CheckBoxActive.Checked;

			// Scope
			if (RadioButtonAllTriggers.Checked)
			{
				// Both "all" scopes store the single "*" entry; they differ only in Scope.
				condition.Triggers.Clear();
				condition.Triggers.Add("*");
				condition.Scope = ConditionScope.Triggers;
			}
			else if (RadioButtonAllTriggersAndUsers.Checked)
			{
				condition.Triggers.Clear();
				condition.Triggers.Add("*");
				condition.Scope = ConditionScope.TriggersAndUsers;				
			}
			else if (RadioButtonSelectedTriggers.Checked)
			{
				condition.Scope = ConditionScope.Triggers;
				// The list is rebuilt from the selected items; if none are selected, Triggers ends
				// up empty.
				condition.Triggers.Clear();
				foreach (ListItem item in ListBoxTriggers.Items)
				{
					if (item.Selected)
					{
						condition.Triggers.Add(item.Value);
					}
				}
			}
			
			// Behaviour
			if (RadioButtonPostpone.Checked)
			{
				condition.Action = Conditions.ConditionAction.Queue;

				int delay;
				// The delay is stored in minutes: 2 Days gives 2880, 3 Hours gives 180; any other
				// unit is read as minutes.
				if (Int32.TryParse(TextBoxDelay.Text, out delay))
				{				
					if (String.Equals(DropDownListUnits.SelectedItem.Text, "Days"))
					{
						condition.QueueDelay = new TimeSpan(delay, 0, 0, 0).TotalMinutes;
					}
					else if (String.Equals(DropDownListUnits.SelectedItem.Text, "Hours"))
					{
						condition.QueueDelay = new TimeSpan(delay, 0, 0).TotalMinutes;
					}
					else
					{
						condition.QueueDelay = new TimeSpan(0, delay, 0).TotalMinutes;
					}
				}
				else
				{
					// Text that is not a whole number stores TimeSpan.MaxValue in minutes, which
					// the edit form later shows as 999 days.
					condition.QueueDelay = TimeSpan.MaxValue.TotalMinutes;
				}
			}
			else
			{
				condition.Action = Conditions.ConditionAction.Discard;
			}

		    // The type's own control writes its fields after the common ones are set.
		    ITriggerConditionUserControl control = GetInhibitorControl();
            control.SaveValues(condition);

		    try
			{
				if (IsEditing)
				{
					CommonPage.BuildServer.UpdateCondition
					(
						AuthenticationToken,
						ProjectName,
                        condition
					);
				}
				else
				{
					CommonPage.BuildServer.AddCondition
					(
						AuthenticationToken,
						ProjectName,
                        condition
					);
				}
			}		
			catch (Exception exception)
			{				
				// A failed save shows the error and leaves the form filled in, without
				// redirecting.
				LabelError.Text = String.Format("Could not save Inhibitor: {0}", exception.Message);
				return;
			}
		
			Response.Redirect(ReturnURL, true);
		}
	}
}
