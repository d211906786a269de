namespace SolviRia.FinalBuilderServer.Web.TriggerControls
{
    public partial class ucVaultTrigger
    {
        protected global::System.Web.UI.WebControls.TextBox txtRepositoryName;
        protected global::System.Web.UI.WebControls.TextBox txtPath;
        protected global::System.Web.UI.WebControls.TextBox txtServer;
        protected global::System.Web.UI.WebControls.TextBox txtUsername;
        protected global::System.Web.UI.WebControls.CheckBox chkSetPassword;
        protected global::System.Web.UI.WebControls.TextBox txtPassword;
        protected global::System.Web.UI.WebControls.CheckBox chkRecursive;
        protected global::System.Web.UI.WebControls.CheckBox chkSSL;
        protected global::System.Web.UI.WebControls.CheckBox chkGetLatest;
        protected global::System.Web.UI.WebControls.TextBox txtExePath;
    }
}
