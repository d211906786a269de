/*
 * Binds Plastic SCM trigger settings (workspace, executable, branch choice and update options)
 * between a stored trigger and the form, and SaveValues requires a branch name when a specific
 * branch is chosen.
 */
using System;
using SolviRia.FinalBuilderServer.Build.Triggers;
using SolviRia.FinalBuilderServer.Triggers;

namespace SolviRia.FinalBuilderServer.Web.TriggerControls
{
  [System.Web.UI.ViewStateModeById]
  public partial class ucPlasticSCMTrigger : System.Web.UI.UserControl, ITriggerUserControl
  {
    protected void Page_Load(object sender, EventArgs e)
    {
      // Checks the all-branches option on every load, postbacks included, as the default;
      // LoadValues sets the branch buttons from a stored trigger.
      radAllBranches.Checked = true;
    }

    #region ITriggerUserControl
    public void InitialiseControls()
    {
      // no implementation required. 
    }
    #endregion

    #region IUserControl<T>
    public void LoadValues(ServerAPI.TriggerDef data)
    {
      PlasticSCMTrigger the_value = data as PlasticSCMTrigger;

      if (the_value != null)
      {
        txtWorkspaceLocation.Text = the_value.Workspace;
        txtExePath.Text = the_value.ExecutablePath;
        if (the_value.IsSpecificBranch)
        {
          radSpecificBranch.Checked = true;
          txtSpecifiedBranch.Text = the_value.SpecifiedBranch;
          txtSpecifiedBranch.Enabled = true;
        }
        else
        {
          radAllBranches.Checked = true;
          txtSpecifiedBranch.Enabled = false;
        }
        chkUpdateWorkspace.Checked = the_value.IsUpdate;
        // Force update can be edited only while workspace update is on.
        chkForceUpdate.Enabled = the_value.IsUpdate;
        chkForceUpdate.Checked = the_value.IsForcedUpdate;
      }
    }

    public void SaveValues(ServerAPI.TriggerDef data)
    {
      PlasticSCMTrigger the_value = data as PlasticSCMTrigger;

      if (the_value != null)
      {
        // Trim removes backslashes at both ends, so "C:\ws\" is stored as "C:\ws".
        the_value.Workspace = txtWorkspaceLocation.Text.Trim('\\');
        the_value.ExecutablePath = txtExePath.Text;
        // The workspace and executable path are already assigned when this throws.
        if ((this.radSpecificBranch.Checked) && (String.IsNullOrEmpty(txtSpecifiedBranch.Text)))
          throw new Exception("A branch value must be specified if using the 'Monitor specific branch' option.");
        the_value.IsSpecificBranch = this.radSpecificBranch.Checked;
        if (the_value.IsSpecificBranch)
        {
          the_value.SpecifiedBranch = this.txtSpecifiedBranch.Text;
          the_value.CheckBranchNameFormat();
        }
        else
          the_value.SpecifiedBranch = String.Empty;
        the_value.IsUpdate = chkUpdateWorkspace.Checked;
        the_value.IsForcedUpdate = chkForceUpdate.Checked;
      }
    }
    #endregion
  }
}
