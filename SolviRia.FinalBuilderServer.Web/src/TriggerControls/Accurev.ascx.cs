/*
 * Binds the Accurev trigger settings to a web form and back. InitialiseControls pre-fills the
 * executable path, LoadValues copies a stored trigger into the text boxes, check boxes and two
 * radio-button pairs, and SaveValues checks the form before writing it back. Each pair is driven
 * by one boolean, with one button set to the value and the other to its negation.
 */
using System;
using SolviRia.FinalBuilderServer.Triggers;

namespace SolviRia.FinalBuilderServer.Web.TriggerControls
{
  [System.Web.UI.ViewStateModeById]
  public partial class ucAccurevTrigger : System.Web.UI.UserControl, ITriggerUserControl
  {
    protected void Page_Load(object sender, EventArgs e)
    {
    }

    #region ITriggerUserControl
    public void InitialiseControls()
    {
      // fill in the installed path to talk to accurev
      this.TextBoxPath.Text = AccurevTrigger.FindAccurevPath();
    }
    #endregion

    #region IUserControl<T>
    public void LoadValues(ServerAPI.TriggerDef data)
    {
      // The cast gives null for any other trigger type, and then the form is left as it is.
      AccurevTrigger the_value = data as AccurevTrigger;

      if (the_value != null)
      {
        this.TextBoxServer.Text = the_value.Server;
        this.TextBoxDepotName.Text = the_value.Depot;
        this.TextBoxPath.Text = the_value.ExecutablePath;
        this.TextBoxStreamName.Text = the_value.Stream;
        this.TextBoxUsername.Text = the_value.Username;
        this.TextBoxWorkspaceDirectory.Text = the_value.WorkspacePath;
        this.CheckBoxUpdateAutomatically.Checked = the_value.GetLatest;
        this.CheckBoxSyncTime.Checked = the_value.SyncTime;
        this.RadioButtonSpecifyCredentials.Checked = the_value.LoginRequired;
        // LoginRequired true checks the credentials option and clears the traditional one;
        // UseWorkspace below works the same way for the workspace and depot options.
        this.RadioButtonTraditionalAuthentication.Checked = !the_value.LoginRequired;
        this.RadioButtonSpecifyDepot.Checked = !the_value.UseWorkspace;
        this.RadioButtonSpecifyWorkspace.Checked = the_value.UseWorkspace;
      }
    }

    public void SaveValues(ServerAPI.TriggerDef data)
    {
      // Each check applies only to the option its radio button selects, so an empty depot name
      // fails only when the depot option is chosen. All three run before any field is written, so
      // a thrown exception leaves the trigger unchanged.
      if (this.RadioButtonSpecifyDepot.Checked && string.IsNullOrEmpty(this.TextBoxDepotName.Text))
      {
        throw new Exception("You must specify the depot name.");
      }

      if (this.RadioButtonSpecifyWorkspace.Checked && string.IsNullOrEmpty(this.TextBoxWorkspaceDirectory.Text))
      {
        throw new Exception("You must provide the path to the workspace.");
      }

      if (this.RadioButtonSpecifyCredentials.Checked && string.IsNullOrEmpty(this.TextBoxUsername.Text))
      {
        throw new Exception("You must provider the username to use to login into the accurev server.");
      }

      AccurevTrigger the_value = data as AccurevTrigger;

      if (the_value != null)
      {
        the_value.Server = this.TextBoxServer.Text;
        the_value.Depot = this.TextBoxDepotName.Text;
        the_value.ExecutablePath = this.TextBoxPath.Text;
        the_value.Stream = this.TextBoxStreamName.Text;
        the_value.Username = this.TextBoxUsername.Text;

        // This is to get around an issue where the password
        // cannot be loaded into the UI, so if there is a value
        // in the textbox, use it, otherwise just leave original
        // value unchanged.
        if (!string.IsNullOrEmpty(this.TextBoxPassword.Text))
        {
          the_value.SetAccurevPassword(this.TextBoxPassword.Text);
        }

        the_value.WorkspacePath = this.TextBoxWorkspaceDirectory.Text;
        // Only the credentials and workspace buttons are read; their partners are taken to hold
        // the opposite value.
        the_value.LoginRequired = this.RadioButtonSpecifyCredentials.Checked;
        the_value.UseWorkspace = this.RadioButtonSpecifyWorkspace.Checked;
        the_value.GetLatest = this.CheckBoxUpdateAutomatically.Checked;
        the_value.SyncTime = this.CheckBoxSyncTime.Checked;
      }
    }
    #endregion
  }
}
