/*
 * Adds or edits one trigger of a project through the build server. Page_Load chooses add or edit
 * mode from the query string and fills the lists on the first request. On every request it
 * recreates the trigger-type-specific user control in PlaceHolder1 so that control's posted values
 * survive. btnSave_Click fetches the existing trigger or creates a new one from the registry, then
 * lets the custom control and the exclude-files control write their fields. It applies the common
 * fields and sends the trigger with AddTrigger or UpdateTrigger. The variable editor handlers
 * refetch the trigger and save each variable change at once.
 */
using System;
using System.Data;
using System.Threading;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using SolviRia.FinalBuilderServer.Engine;
using SolviRia.FinalBuilderServer.ProcessRunner;
using SolviRia.FinalBuilderServer.ServerAPI;
using SolviRia.FinalBuilderServer.ServerAPI.UpdatableObject;
using SolviRia.FinalBuilderServer.Triggers;
using SolviRia.FinalBuilderServer.Web.Classes;
using SolviRia.FinalBuilderServer.Web.TriggerControls;
using SolviRia.FinalBuilderServer.Web.UserControls.ProjectVariableEditor;

namespace SolviRia.FinalBuilderServer.Web
{
  public partial class TriggerEdit : ProjectPage
  {
    /// <summary>
    /// Recomputed in Page_Load on every request, including postbacks, and btnSave_Click depends on
    /// that.
    /// </summary>
    private bool AddingNewTrigger = false;
    private String loadedTriggerName;

    public string TriggerName
    {
      get
      {
        // Null when the query string has no Trigger key, which Page_Load treats as add mode.
        return HttpUtility.UrlDecode(Request.QueryString["Trigger"]);
      }
    }

    protected void Page_Load(object sender, EventArgs e)
    {

      String triggerName = TriggerName;
      // GetValues returns null only when the key is absent, so an Add key with any value, even
      // empty, forces add mode.
      if (String.IsNullOrEmpty(triggerName) || (Request.QueryString.GetValues("Add") != null))
      {
        AddingNewTrigger = true;
        Title = "FinalBuilder Server - Add Trigger";
        btnSave.Text = "Add";
        lblTitle.Text = "Add Trigger";
      }

      TriggerDef trigger = null;
      if (!Page.IsPostBack)
      {
        foreach (QueueBehaviour value in Enum.GetValues(typeof(QueueBehaviour)))
        {
          // The item value is the enum name rather than the display text, so btnSave_Click can
          // turn it back into a QueueBehaviour with Enum.Parse.
          DropDownListQueueingBehaviour.Items.Add(new ListItem(ContentFormatters.ConvertEnum<QueueBehaviour>(value), 
            Enum.GetName(typeof(QueueBehaviour), value)));
        }

        try
        {
          if (!AddingNewTrigger)
          {
            //editing an existing trigger
            trigger = GetTrigger();
            if (trigger == null)
            {
              // An unknown trigger name sends the user back instead of showing an empty editor.
              Response.Redirect(ReturnURL, true);
            }
          }
          else
          {
            //must save the project to add triggers
            edtTriggerVariables.Enabled = false;
          }

          // Runs before LoadTriggerDetails so that the trigger's type is already an item when
          // cbTriggerTypes.Text is set.
          PopulateTriggerTypesCombo();
        }
        catch (Exception ex)
        {
          throw new ApplicationException("Failed to load trigger: " + ex.Message, ex);
        }

        if (trigger != null)
        {
          LoadTriggerDetails(trigger);
        }

        txtTriggerName.Focus();
      }

      try
      {
        // Dynamically added controls must be recreated on every request for their posted values
        // and events to be restored. On postback the trigger is null, and the values come from the
        // post.
        AddTriggerCustomControl(trigger);
      }
      catch (Exception ex)
      {
        throw new ApplicationException("Failed to load trigger control: " + ex.Message, ex);
      }
    }

    private void PopulateTriggerTypesCombo()
    {
      string[] triggerNames = CommonPage.BuildServer.GetAvailableTriggers();

      // Sorted alphabetically, with the time trigger preselected for a new trigger.
      Array.Sort(triggerNames);

      foreach (String triggerName in triggerNames)
      {
        cbTriggerTypes.Items.Add(triggerName);
      }

      cbTriggerTypes.SelectedValue = DisplayNameAttribute.GetDisplayName(typeof(TimeTrigger));
    }

    protected override void OnInit(EventArgs e)
    {
      // Built in OnInit on every request, before posted data is applied, so the chosen drive
      // survives a postback.
      base.OnInit(e);

      // Add drive list
      for (int i = char.Parse("A") ; i <= char.Parse("Z") ; i++)
      {
        string drive = string.Format("{0}:", Convert.ToChar(i));
        // Codes 65 to 90 give 26 items, for example text "C:" with value "C".
        DropDownListDrive.Items.Add(new ListItem(drive, ((char)i).ToString()));
      }
    }

    private void LoadTriggerDetails(TriggerDef trigger)
    {
      txtTriggerName.Text = trigger.Name;
      txtDescription.Text = trigger.Description;
      cbTriggerTypes.Text = trigger.DisplayName;
      // An empty box means no offset. btnSave_Click maps empty text back to null.
      TextBoxComparisonTimeOffset.Text = trigger.ComparisonTimeOffsetInMinutes.HasValue ? trigger.ComparisonTimeOffsetInMinutes.ToString() : string.Empty;

      // The type of an existing trigger is fixed. Only a new trigger can choose one.
      cbTriggerTypes.Enabled = false;
      cbActive.Checked = trigger.Active;
      // Always start the Reset checkbox off as false, as this will force a user to click it to cause a reset.
      DropDownListQueueingBehaviour.SelectedIndex = DropDownListQueueingBehaviour.Items.IndexOf(DropDownListQueueingBehaviour.Items.FindByValue(Enum.GetName(typeof(QueueBehaviour), trigger.QueueingBehaviour)));
      
      chkReset.Checked = false;
      if (trigger.LastTriggered != null)
      {
        lblLastTriggered.Text = trigger.LastTriggered.ToString();
      }
      else
      {
        lblLastTriggered.Text = "Never";
      }

      if (trigger.HasError)
      {
        trTriggerErrors.Visible = true;
        // The message is HTML-encoded before newlines become <br/>, so multi-line errors display
        // on separate lines as plain text.
        lblErrorText.Text = Server.HtmlEncode(trigger.ErrorMessage).Replace("\n", "<br/>");
      }

      if (trigger is BaseRunProcessTrigger)
      {
        TimeSpan longRunningDuration = CommonPage.BuildServer.GetTriggerRunDuration(AuthenticationToken, ProjectName, TriggerName);
        // Whole minutes are compared, so the row appears from two minutes onward. For example,
        // 1m59s truncates to 1 and stays hidden.
        if ((int)longRunningDuration.TotalMinutes > 1)
        {
          trLongRunningTrigger.Visible = true;
          // The label's own text serves as the format string, with {0} receiving the minute count.
          lblHungTrigger.Text = string.Format(lblHungTrigger.Text, (int)longRunningDuration.TotalMinutes);
        }
        // Local network share connections
        NetworkMapping[] mappings = ((BaseRunProcessTrigger)trigger).NetworkConnections;
        // Only the first mapping is shown and edited.
        if (mappings != null && mappings.Length > 0)
        {
          DropDownListDrive.SelectedIndex = DropDownListDrive.Items.IndexOf(DropDownListDrive.Items.FindByValue(mappings[0].Drive.ToString()));
          TextBoxShare.Text = mappings[0].Share;
          TextBoxMappingUsername.Text = mappings[0].Username;
        }
      }

      if (trigger is BaseVersionControlTrigger)
      {
        trTriggerTimeout.Visible = true;
        // Timeout is held in milliseconds and shown in minutes. For example, 600000 ms displays as
        // "10".
        TextBoxProcessTimeout.Text = TimeSpan.FromMilliseconds(((BaseVersionControlTrigger)trigger).Timeout).TotalMinutes.ToString();
      }

      txtDelay.Text = trigger.TriggerDelay.ToString();
      TextBoxPollingInterval.Text = trigger.PollingInterval.ToString();
    }

    private void AddTriggerCustomControl(TriggerDef trigger)
    {
      Control editControl = null;
      // On a postback this is the posted selection. When editing, LoadTriggerDetails has already
      // set it on the first request.
      String triggerName = cbTriggerTypes.Text;

      loadedTriggerName = triggerName; // keep from changing when the dropdown changes!
      var triggerRegistry = CommonPage.BuildServer.GetTriggerRegistry();
      // The registry maps a trigger type's display name to the path of its editor control.
      string controlPath = triggerRegistry.GetControlPath(triggerName);
      if (string.IsNullOrEmpty(controlPath))
      {
        throw new ApplicationException("Editor class not found for control " + cbTriggerTypes.Text);
      }

      editControl = LoadControl(controlPath);
      // A fixed ID keeps the child control IDs the same between requests, so posted values bind
      // back to them.
      editControl.ID = "triggerControl";
      if (editControl == null)
      {
        throw new Exception("Error loading Time Trigger custom control");
      }
      PlaceHolder1.Controls.Add(editControl);

      //now call the public methods on the custom control
      ITriggerUserControl triggerControl = (ITriggerUserControl)editControl;
      // InitialiseControls runs on every request, but LoadValues runs only on the first request.
      // After that the control keeps the user's posted input.
      triggerControl.InitialiseControls();

      if (!this.Page.IsPostBack)
      {
        if (trigger != null)
        {
          triggerControl.LoadValues(trigger);
        }
      }

      Type triggerType = triggerRegistry.GetClass(triggerName);
      // IsSubclassOf is false for the base class itself, so only derived version-control types get
      // the exclude-files control and timeout row.
      if (triggerType.IsSubclassOf(typeof(BaseVersionControlTrigger)))
      {
        AddExcludeFilesControl(trigger);
        trTriggerTimeout.Visible = true;
      }

      trTriggerDelay.Visible = !(triggerType == typeof(TimeTrigger));
      rowMapNetworkShare.Visible = triggerType.IsSubclassOf(typeof(BaseRunProcessTrigger));

      // The optional notes control path is read from an attribute on the loaded editor control's
      // type.
      String notesPath = NotesPathAttribute.GetNotesPath(editControl.GetType());
      if (!string.IsNullOrEmpty(notesPath))
      {
        placeholderNotes.Controls.Add(LoadControl(notesPath));
        tblNotes.Visible = true;
      }
      else
      {
        tblNotes.Visible = false;
      }
    }

    private void AddExcludeFilesControl(TriggerDef trigger)
    {
      // Given its own fixed ID for the same reason as the main trigger control. Values load only
      // on the first request.
      ucExcludeFilesControl lExcludeFilesControl = LoadControl("~/TriggerControls/ucExcludeFilesControl.ascx") as ucExcludeFilesControl;
      lExcludeFilesControl.ID = "excludeFilesControl";
      placeholderExcludeFiles.Controls.Add(lExcludeFilesControl);
      if (!Page.IsPostBack)
      {
        lExcludeFilesControl.InitialiseControls();
        if (trigger != null)
        {
          lExcludeFilesControl.LoadValues(trigger);
        }
      }
    }

    private TriggerDef GetTrigger()
    {
      // Fetches a fresh copy from the server on each call, so every handler works on current
      // server state.
      return CommonPage.BuildServer.GetTriggerForProject(AuthenticationToken, ProjectName, TriggerName);
    }

    protected void btnSave_Click(object sender, EventArgs e)
    {
      try
      {
        TriggerDef trigger = null;

        // Page_Load has already added the trigger-specific control as the first child of
        // PlaceHolder1.
        ITriggerUserControl control = this.PlaceHolder1.Controls[0] as ITriggerUserControl;
        if (control == null)
        {
          throw new Exception("Unable to find trigger custom control");
        }

        //the external control has to read the project to get the trigger to save
        //to as the control doesnt have access to the project object
        if (!AddingNewTrigger)
        {
          try
          {
            // Changes are applied to a freshly fetched copy, so fields not shown on this page keep
            // their server values.
            trigger = GetTrigger();
          }
          catch (Exception ex)
          {
            throw new ApplicationException("Failed to load trigger to save changes to: " + ex.Message, ex);
          }
        }
        try
        {
          if (AddingNewTrigger)
          {
            try
            {
              // The new instance is built from the selected type's display name. A creation
              // failure is shown on the page instead of being thrown.
              trigger = CommonPage.BuildServer.GetTriggerRegistry().CreateNew(cbTriggerTypes.Text);
            }
            catch (UpdateException ex)
            {
              lblError.Text = "Could not create trigger: " + ex.Message;
              return;
            }
          }
          // The custom control writes its type-specific fields first, then the common fields are
          // applied on top.
          control.SaveValues(trigger);

          trigger.Name = txtTriggerName.Text;
          trigger.Description = txtDescription.Text;
          trigger.Active = cbActive.Checked;
          trigger.QueueingBehaviour = (QueueBehaviour)(Enum.Parse(typeof(QueueBehaviour), DropDownListQueueingBehaviour.SelectedValue));
          // An empty box saves 0. Non-numeric text throws, and the message appears in lblError.
          trigger.PollingInterval = Convert.ToInt32(TextBoxPollingInterval.Text == "" ? "0" : TextBoxPollingInterval.Text);
          if (string.IsNullOrEmpty(this.TextBoxComparisonTimeOffset.Text))
          {
            trigger.ComparisonTimeOffsetInMinutes = null;
          }
          else
          {
            // Non-numeric text throws here, and the catch below shows the message in lblError.
            trigger.ComparisonTimeOffsetInMinutes = int.Parse(TextBoxComparisonTimeOffset.Text);
          }

          // Activating a trigger clears any previous error.
          if (trigger.Active)
          {
            // Clear any errors if the trigger is being activated
            trigger.ClearError();
          }

          if (chkReset.Checked)
          {
            trigger.ResetLastTriggered();
          }

          // The row is hidden for time triggers, so their delay is left as created.
          if (trTriggerDelay.Visible)
          {
            try
            {
              // Malformed text is ignored, keeping the default the trigger was created with.
              trigger.TriggerDelay = int.Parse(txtDelay.Text);
            }
            catch (FormatException)
            {
              // Ignore poorly formed integers and use the default value from the constructor
            }
          }

          if (trigger is BaseVersionControlTrigger)
          {
            // Minutes are converted to milliseconds. For example, 10 becomes 600000, and an empty
            // box becomes 0.
            int processTimeout = string.IsNullOrEmpty(TextBoxProcessTimeout.Text) ? 0 : int.Parse(TextBoxProcessTimeout.Text);
            ((BaseVersionControlTrigger)trigger).Timeout = (uint)TimeSpan.FromMinutes(processTimeout).TotalMilliseconds;
            if (placeholderExcludeFiles.Controls.Count > 0)
            {
              (placeholderExcludeFiles.Controls[0] as ITriggerUserControl).SaveValues(trigger);
            }
          }

          if (trigger is BaseRunProcessTrigger)
          {
            // A mapping is kept only when both a drive and a share are given. Otherwise all
            // connections are cleared.
            if (!string.IsNullOrEmpty(this.DropDownListDrive.SelectedValue) && !string.IsNullOrEmpty(this.TextBoxShare.Text))
            {
              NetworkMapping newOrUpdatedMapping;
              if (((BaseRunProcessTrigger)trigger).NetworkConnections != null && ((BaseRunProcessTrigger)trigger).NetworkConnections.Length > 0)
              {
                // Update existing
                newOrUpdatedMapping = ((BaseRunProcessTrigger)trigger).NetworkConnections[0];
                // The drive item value is a single letter such as "C", so char.Parse succeeds.
                newOrUpdatedMapping.Drive = char.Parse(DropDownListDrive.SelectedValue);
                newOrUpdatedMapping.Share = TextBoxShare.Text;
                newOrUpdatedMapping.Username = (string.IsNullOrEmpty(TextBoxMappingUsername.Text) ? null : TextBoxMappingUsername.Text);
                // A blank password box keeps the existing mapping's password.
                if (!string.IsNullOrEmpty(TextBoxMappingPassword.Text))
                {
                  newOrUpdatedMapping.Password = TextBoxMappingPassword.Text;
                }
              }
              else
              {
                // New mapping
                newOrUpdatedMapping = new NetworkMapping(char.Parse(DropDownListDrive.SelectedValue),
                  TextBoxShare.Text,
                  (string.IsNullOrEmpty(TextBoxMappingUsername.Text) ? null : TextBoxMappingUsername.Text),
                  (string.IsNullOrEmpty(TextBoxMappingPassword.Text) ? null : TextBoxMappingPassword.Text));
              }
              ((BaseRunProcessTrigger)trigger).NetworkConnections = new NetworkMapping[] { newOrUpdatedMapping };
            }
            else
            {
              ((BaseRunProcessTrigger)trigger).NetworkConnections = null;
            }
          }
        }
        catch (Exception ex)
        {
          // Conversion and field errors keep the user on the page with their input intact.
          lblError.Text = "Error getting trigger details: " + ex.Message;
          return;
        }
        
        try
        {
          if (AddingNewTrigger)
          {
            CommonPage.BuildServer.AddTrigger(AuthenticationToken, ProjectName, trigger);
          }
          else
          {
            // The reset choice is passed so the server can reset the last-triggered state as part
            // of the update.
            CommonPage.BuildServer.UpdateTrigger(AuthenticationToken, ProjectName, trigger, chkReset.Checked);
          }
        }
        catch (Exception ex)
        {
          lblError.Text = "Error adding/updating trigger: " + ex.Message;
          return;
        }
      }
      catch (Exception ex)
      {
        // Only unexpected failures outside the handled steps reach here. They are rethrown with
        // context.
        throw new ApplicationException("Failed to save trigger: " + ex.Message, ex);
      }
      // Reached only after a successful add or update, since every handled error returns earlier.
      Response.Redirect(ReturnURL, true);
    }

    protected void btnCancel_Click(object sender, EventArgs e)
    {
      Response.Redirect(ReturnURL, true);
    }

    protected void btnTerminateTrigger_Click(object sender, EventArgs e)
    {
      CommonPage.BuildServer.TerminateTrigger(AuthenticationToken, ProjectName, TriggerName);

      // Wait half a second and then start polling for the runtime to be resolved
      Thread.Sleep(500);
      // Reloads the same trigger with endResponse false, so the page shows its state after
      // termination.
      Response.Redirect(string.Format("~/TriggerEdit.aspx?ProjectName={0}&Trigger={1}", HttpUtility.UrlEncode(ProjectName), HttpUtility.UrlEncode(TriggerName)), false);
    }

    protected void edtTriggerVariables_ReadVariables(object sender, VariableCollectionEventArgs args)
    {
      // Null while adding a trigger, so the editor keeps the empty collection that
      // VariableCollectionEventArgs starts with.
      TriggerDef lTrigger = GetTrigger();
      if (lTrigger != null)
        args.Variables = lTrigger.TriggerVariables;
    }//edtTriggerVariables_ReadVariables

    protected void edtTriggerVariables_VariableModify(object sender, VariableChangeEventArgs args)
    {
      TriggerDef lTrigger = GetTrigger();
      if (lTrigger != null)
      {
        // Save properties into our trigger def object
        lTrigger.TriggerVariables[args.Variable.Name].Update(args.Variable);
        // Each variable change is persisted at once, without waiting for the Save button.
        SaveTrigger(lTrigger);
      }
    }//edtTriggerVariables_VariableModify

    protected void edtTriggerVariables_VariableDelete(object sender, VariableChangeEventArgs args)
    {
      TriggerDef lTrigger = GetTrigger();
      if (lTrigger != null)
      {
        // The variable is removed by name from the freshly fetched trigger, then saved.
        lTrigger.TriggerVariables.Remove(args.Variable.Name);
        SaveTrigger(lTrigger);
      }
    }//edtTriggerVariables_VariableDelete

    protected void edtTriggerVariables_VariableCreate(object sender, VariableChangeEventArgs args)
    {
      TriggerDef lTrigger = GetTrigger();
      if (lTrigger != null)
      {
        // The new variable is added to the freshly fetched trigger, then saved.
        lTrigger.TriggerVariables.Add(args.Variable);
        SaveTrigger(lTrigger);
      }
    }//edtTriggerVariables_VariableCreate

    /// <summary>
    /// Always sends a reset flag of false, so variable edits never reset the trigger's
    /// last-triggered state.
    /// </summary>
    private void SaveTrigger(TriggerDef aTrigger)
    {
      //update trigger in remote server..
      CommonPage.BuildServer.UpdateTrigger(AuthenticationToken,
        ProjectName,
        aTrigger,
        false);
    }
  }
}
