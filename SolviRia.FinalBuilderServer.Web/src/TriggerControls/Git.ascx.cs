/*
 * Binds the Git trigger's executable location, local repository, commit-hash option and remote
 * update settings between a stored trigger and the form, and SaveValues rejects incomplete input
 * before writing anything.
 */
using System;
using SolviRia.FinalBuilderServer.Web.Classes;
using SolviRia.FinalBuilderServer.Triggers;

namespace SolviRia.FinalBuilderServer.Web.TriggerControls
{
  [System.Web.UI.ViewStateModeById]
  public partial class ucGitTrigger : System.Web.UI.UserControl, ITriggerUserControl
  {
    protected void Page_Load(object sender, EventArgs e)
    {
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
      // Any other trigger type gives null here and leaves the form as it is.
      GitTrigger the_value = data as GitTrigger;

      if (the_value != null)
      {
        this.TextBoxExecLocation.Text = the_value.InstallDirectory;
        this.TextBoxRepoLocation.Text = the_value.LocalRepository;
        this.CheckBoxLongCommitHash.Checked = the_value.ShowLongCommitHash;

        this.CheckBoxUpdate.Checked = the_value.UpdateFromRemoteRepo;
        this.TextBoxRemoteRepo.Text = the_value.RemoteRepository;
        this.TextBoxRemoteBranch.Text = the_value.RemoteBranch;
      }
    }

    public void SaveValues(ServerAPI.TriggerDef data)
    {
      // These checks run before the type check, so they throw on incomplete input even when data
      // is not a GitTrigger. The remote repository is required only when updating from it is
      // chosen.
      if (string.IsNullOrEmpty(this.TextBoxExecLocation.Text)) throw new Exception("You must specify the location of the Git executable");
      if (string.IsNullOrEmpty(this.TextBoxRepoLocation.Text)) throw new Exception("You must specify a repository to monitor");
      if (this.CheckBoxUpdate.Checked && string.IsNullOrEmpty(this.TextBoxRemoteRepo.Text)) throw new Exception("You have chosen to update the local repository, but a remote repository has not been specified.");

      GitTrigger the_value = data as GitTrigger;

      if (the_value != null)
      {
        the_value.InstallDirectory = this.TextBoxExecLocation.Text;
        the_value.LocalRepository = this.TextBoxRepoLocation.Text;
        the_value.ShowLongCommitHash = this.CheckBoxLongCommitHash.Checked;
        // The remote repository and branch are saved even when updating from the remote is off.
        the_value.RemoteRepository = this.TextBoxRemoteRepo.Text;
        the_value.UpdateFromRemoteRepo = this.CheckBoxUpdate.Checked;
        the_value.RemoteBranch = TextBoxRemoteBranch.Text;
      }
    }
    #endregion
  }
}
