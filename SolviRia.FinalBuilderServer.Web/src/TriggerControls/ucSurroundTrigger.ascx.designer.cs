namespace SolviRia.FinalBuilderServer.Web.TriggerControls
{
    public partial class ucSurroundTrigger
    {
        protected global::System.Web.UI.WebControls.RadioButton rbRepoPath;
        protected global::System.Web.UI.WebControls.Panel PanelRepositoryPath;
        protected global::System.Web.UI.WebControls.TextBox txtRepository;
        protected global::System.Web.UI.WebControls.CustomValidator validateRepository;
        protected global::System.Web.UI.WebControls.TextBox txtBranch;
        protected global::System.Web.UI.WebControls.RadioButton rbWorkingDir;
        protected global::System.Web.UI.WebControls.Panel PanelWorkingDirectory;
        protected global::System.Web.UI.WebControls.TextBox txtWorkingDir;
        protected global::System.Web.UI.WebControls.CustomValidator validateWorkingDirectory;
        protected global::System.Web.UI.WebControls.CheckBox chkRecurse;
        protected global::System.Web.UI.WebControls.CheckBox chkGet;
        protected global::System.Web.UI.WebControls.TextBox txtUsername;
        protected global::System.Web.UI.HtmlControls.HtmlInputCheckBox CheckBoxChangePassword;
        protected global::System.Web.UI.WebControls.TextBox txtPassword;
        protected global::System.Web.UI.WebControls.TextBox txtServer;
        protected global::System.Web.UI.WebControls.Label lblPort;
        protected global::System.Web.UI.WebControls.TextBox txtPort;
        protected global::System.Web.UI.WebControls.RegularExpressionValidator validatePort;
        protected global::System.Web.UI.WebControls.TextBox txtSurroundInstall;
        protected global::System.Web.UI.WebControls.RequiredFieldValidator installValidator;
    }
}
