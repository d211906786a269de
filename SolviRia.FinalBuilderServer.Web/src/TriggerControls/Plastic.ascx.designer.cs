namespace SolviRia.FinalBuilderServer.Web.TriggerControls
{
  public partial class ucPlasticSCMTrigger
  {
    protected global::System.Web.UI.WebControls.Panel PanelSpecifyWorkspace;
    protected global::System.Web.UI.WebControls.TextBox txtWorkspaceLocation;
    protected global::System.Web.UI.WebControls.RequiredFieldValidator validateWorkspace;
    protected global::System.Web.UI.WebControls.Panel PanelExePath;
    protected global::System.Web.UI.WebControls.TextBox txtExePath;
    protected global::System.Web.UI.WebControls.RequiredFieldValidator validateExePath;
    protected global::System.Web.UI.WebControls.Panel PanelBranchOptions;
    protected global::System.Web.UI.WebControls.RadioButton radAllBranches;
    protected global::System.Web.UI.WebControls.RadioButton radSpecificBranch;
    protected global::System.Web.UI.WebControls.TextBox txtSpecifiedBranch;
    protected global::System.Web.UI.WebControls.Panel PanelUpdateWorkspace;
    protected global::System.Web.UI.WebControls.CheckBox chkUpdateWorkspace;
    protected global::System.Web.UI.WebControls.CheckBox chkForceUpdate;
  }
}
