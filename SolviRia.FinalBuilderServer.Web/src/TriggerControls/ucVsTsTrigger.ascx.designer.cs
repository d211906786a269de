namespace SolviRia.FinalBuilderServer.Web.TriggerControls
{
  public partial class ucVsTsTrigger
  {
    protected global::System.Web.UI.WebControls.TextBox txtServer;
    protected global::System.Web.UI.WebControls.RequiredFieldValidator validateServer;
    protected global::System.Web.UI.WebControls.TextBox txtPath;
    protected global::System.Web.UI.WebControls.RequiredFieldValidator validatePath;
    protected global::System.Web.UI.WebControls.TextBox txtUsername;
    protected global::System.Web.UI.WebControls.CheckBox chkSetPassword;
    protected global::System.Web.UI.WebControls.TextBox txtPassword;
    protected global::System.Web.UI.WebControls.CheckBox chkRecurse;
    protected global::System.Web.UI.WebControls.CheckBox chkAutoGet;
    protected global::System.Web.UI.WebControls.TextBox txtWorkspace;
    protected global::System.Web.UI.WebControls.CustomValidator validateWorkspace;
  }
}
