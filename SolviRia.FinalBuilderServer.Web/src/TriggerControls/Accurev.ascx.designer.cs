namespace SolviRia.FinalBuilderServer.Web.TriggerControls
{
  public partial class ucAccurevTrigger
  {
    protected global::System.Web.UI.WebControls.RadioButton RadioButtonSpecifyDepot;
    protected global::System.Web.UI.WebControls.Panel PanelSpecifyDepot;
    protected global::System.Web.UI.WebControls.TextBox TextBoxDepotName;
    protected global::System.Web.UI.WebControls.TextBox TextBoxStreamName;
    protected global::System.Web.UI.WebControls.RadioButton RadioButtonSpecifyWorkspace;
    protected global::System.Web.UI.WebControls.Panel PanelSpecifyWorkspace;
    protected global::System.Web.UI.WebControls.TextBox TextBoxWorkspaceDirectory;
    protected global::System.Web.UI.WebControls.CheckBox CheckBoxUpdateAutomatically;
    protected global::System.Web.UI.WebControls.CheckBox CheckBoxSyncTime;
    protected global::System.Web.UI.WebControls.TextBox TextBoxPath;
    protected global::System.Web.UI.WebControls.TextBox TextBoxServer;
    protected global::System.Web.UI.WebControls.RadioButton RadioButtonSpecifyCredentials;
    protected global::System.Web.UI.WebControls.Panel PanelSpecifyCredentials;
    protected global::System.Web.UI.WebControls.TextBox TextBoxUsername;
    protected global::System.Web.UI.WebControls.TextBox TextBoxPassword;
    protected global::System.Web.UI.WebControls.RadioButton RadioButtonTraditionalAuthentication;
  }
}
