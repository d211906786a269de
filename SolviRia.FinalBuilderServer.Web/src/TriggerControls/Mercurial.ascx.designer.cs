namespace SolviRia.FinalBuilderServer.Web.TriggerControls
{
  public partial class ucMercurialTrigger
  {
    protected global::System.Web.UI.WebControls.Panel PanelSpecifyRepository;
    protected global::System.Web.UI.WebControls.TextBox txtRepositoryLocation;
    protected global::System.Web.UI.WebControls.RequiredFieldValidator validateRepository;
    protected global::System.Web.UI.WebControls.Panel PanelSpecifyExecutable;
    protected global::System.Web.UI.WebControls.TextBox txtExecutablePath;
    protected global::System.Web.UI.WebControls.RequiredFieldValidator validateExecutable;
    protected global::System.Web.UI.WebControls.Panel PanelUpdateOnTrigger;
    protected global::System.Web.UI.WebControls.CheckBox chkUpdateOnTrigger;
    protected global::System.Web.UI.WebControls.Panel PanelOptions;
    protected global::System.Web.UI.WebControls.CheckBox chkUpdateFromRemote;
    protected global::System.Web.UI.WebControls.Panel PanelRemoteOptions;
    protected global::System.Web.UI.WebControls.TextBox txtRemoteLocation;
    protected global::System.Web.UI.WebControls.CheckBox chkHttpsPassword;
    protected global::System.Web.UI.WebControls.TextBox txtHttpsPassword;
    protected global::System.Web.UI.WebControls.CheckBox chkRemoteBranch;
    protected global::System.Web.UI.WebControls.TextBox txtRemoteBranch;
    protected global::System.Web.UI.WebControls.CheckBox chkForceUpdate;
  }
}
