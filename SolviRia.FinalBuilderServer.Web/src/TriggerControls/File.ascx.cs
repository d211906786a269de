/*
 * Edits a file-system watch trigger that targets either a single file or a directory, together
 * with a set of WatcherChangeTypes flags. Page_Load registers browser script that enables the
 * required-field validator of whichever path box the selected radio button uses and disables the
 * other, so only the active box is required on the client. LoadValues and SaveValues move the
 * path, recursion flag and mode between trigger and form. The two private helpers convert the
 * checkbox list to and from one combined flags value.
 */
using System;
using System.IO;
using SolviRia.FinalBuilderServer.Triggers;
using SolviRia.FinalBuilderServer.Management;
using SolviRia.FinalBuilderServer.ServerAPI;
using System.ServiceModel;

namespace SolviRia.FinalBuilderServer.Web.TriggerControls
{
  [System.Web.UI.ViewStateModeById]
  public partial class ucFileTrigger : System.Web.UI.UserControl, ITriggerUserControl
  {
    protected void Page_Load(object sender, EventArgs e)
    {
      this.RegisterClientScript();
    }

    private void RegisterClientScript()
    {
      string trigger_change_script = @"
    function ToggleFileTriggerValidation(fileRB, fileVal, dirVal)
    {
        var fileRadioButton = document.getElementById(fileRB);
        
        var fileValidation = document.getElementById(fileVal);
        var directoryValidation = document.getElementById(dirVal);

        if (fileRadioButton.checked)
        {
            ValidatorEnable(fileValidation, true);
            ValidatorEnable(directoryValidation, false);
        }
        else
        {
            ValidatorEnable(fileValidation, false);
            ValidatorEnable(directoryValidation, true);
        }
    }
";

      // Registration is keyed by type and name, so the function is emitted once per page.
      this.Page.ClientScript.RegisterClientScriptBlock(typeof(ucFileTrigger), "FileTriggerValidation", trigger_change_script, true);
      // Both buttons pass the same IDs, and the function reads the file button's checked state
      // itself, so a click on either gives the right validator state.
      this.RadioButtonMonitorFile.Attributes.Add("onclick", string.Format("ToggleFileTriggerValidation('{0}', '{1}', '{2}');", this.RadioButtonMonitorFile.ClientID, this.RequiredFieldValidatorFile.ClientID, this.RequiredFieldValidatorDirectory.ClientID));
      this.RadioButtonMonitorDirectory.Attributes.Add("onclick", string.Format("ToggleFileTriggerValidation('{0}', '{1}', '{2}');", this.RadioButtonMonitorFile.ClientID, this.RequiredFieldValidatorFile.ClientID, this.RequiredFieldValidatorDirectory.ClientID));

      // Runs when the page loads so the validators match the selection restored from the server
      // before any click.
      this.Page.ClientScript.RegisterStartupScript(typeof(ucFileTrigger), "FileTriggerValidationSetup", string.Format("ToggleFileTriggerValidation('{0}', '{1}', '{2}');", this.RadioButtonMonitorFile.ClientID, this.RequiredFieldValidatorFile.ClientID, this.RequiredFieldValidatorDirectory.ClientID), true);
    }


    #region ITriggerUserControl
    public void InitialiseControls()
    {
    }
    #endregion

    #region IUserControl<T>
    public void LoadValues(ServerAPI.TriggerDef data)
    {
      FileTrigger the_value = data as FileTrigger;
      if (the_value != null)
      {
        this.SetSelectedChangeTypes(the_value.Changes);
        this.CheckBoxRegisterSelected.Checked = the_value.OnlyRegisterSelectedEvents;

        // IsDirectory decides which of the two boxes gets the stored path; the other box keeps
        // whatever it held.
        if (the_value.IsDirectory)
        {
          this.TextBoxDirectory.Text = the_value.Path;
          this.CheckBoxRecurse.Checked = the_value.Recurse;
          this.RadioButtonMonitorDirectory.Checked = true;
        }
        else
        {
          this.TextBoxFile.Text = the_value.Path;
          this.RadioButtonMonitorFile.Checked = true;
        }
      }
    }

    public void SaveValues(ServerAPI.TriggerDef data)
    {
      FileTrigger the_value = data as FileTrigger;
      if (the_value != null)
      {
        the_value.Changes = this.GetSelectedChangeTypes();
        the_value.OnlyRegisterSelectedEvents = this.CheckBoxRegisterSelected.Checked;

        if (this.RadioButtonMonitorFile.Checked)
        {
          the_value.Path = this.TextBoxFile.Text;
          the_value.Recurse = this.CheckBoxRecurse.Checked;
          the_value.IsDirectory = false;
        }
        else
        {
          the_value.Path = this.TextBoxDirectory.Text;
          the_value.Recurse = this.CheckBoxRecurse.Checked;
          the_value.IsDirectory = true;
        }
      }
    }

    private WatcherChangeTypes GetSelectedChangeTypes()
    {
      // Starts from no flags and ORs in each selected item. Item values must parse as
      // WatcherChangeTypes, or Enum.Parse throws. Example: Created (1) and Changed (4) selected
      // gives 5.
      WatcherChangeTypes change_type = 0;

      foreach (System.Web.UI.WebControls.ListItem li in this.CheckBoxListMonitorTypes.Items)
      {
        if (li.Selected)
        {
          change_type |= (WatcherChangeTypes)System.Enum.Parse(typeof(WatcherChangeTypes), li.Value);
        }
      }

      return change_type;
    }

    private void SetSelectedChangeTypes(WatcherChangeTypes changeTypes)
    {
      // An item is selected only when every bit of its flag is set in changeTypes, and names with
      // no matching item are skipped. Example: 5 selects Created and Changed, clears Deleted and
      // Renamed, and leaves an All item (15) clear.
      foreach (string name in System.Enum.GetNames(typeof(WatcherChangeTypes)))
      {
        System.Web.UI.WebControls.ListItem li = this.CheckBoxListMonitorTypes.Items.FindByValue(name);
        if (li != null)
        {
          WatcherChangeTypes change_type = (WatcherChangeTypes)System.Enum.Parse(typeof(WatcherChangeTypes), name);
          li.Selected = ((changeTypes & change_type) == change_type);
        }
      }
    }
    #endregion
  }
}
