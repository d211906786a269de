namespace SolviRia.FinalBuilderServer.Web.TriggerControls
{
  public partial class ucGitTrigger
  {
    protected global::System.Web.UI.WebControls.TextBox TextBoxRepoLocation;
    protected global::System.Web.UI.WebControls.TextBox TextBoxExecLocation;
    protected global::System.Web.UI.WebControls.CheckBox CheckBoxLongCommitHash;
    protected global::System.Web.UI.WebControls.CheckBox CheckBoxUpdate;
    protected global::System.Web.UI.WebControls.TextBox TextBoxRemoteRepo;
    protected global::System.Web.UI.WebControls.TextBox TextBoxRemoteBranch;
  }
}
