namespace SolviRia.FinalBuilderServer.Web.TriggerControls
{
    public partial class ucSubversionTrigger
    {
        protected global::System.Web.UI.WebControls.RadioButton rbByURL;
        protected global::System.Web.UI.WebControls.DropDownList cmbSvnMethod;
        protected global::System.Web.UI.WebControls.TextBox txtSvnPath;
        protected global::System.Web.UI.WebControls.CustomValidator validateSvnPath;
        protected global::System.Web.UI.WebControls.RadioButton rbByWorkingFolder;
        protected global::System.Web.UI.WebControls.TextBox txtWorkFold;
        protected global::System.Web.UI.WebControls.CustomValidator validateWorkFold;
        protected global::System.Web.UI.WebControls.CheckBox chkGetLatest;
        protected global::System.Web.UI.WebControls.TextBox txtUsername;
        protected global::System.Web.UI.WebControls.CheckBox chkSetPassword;
        protected global::System.Web.UI.WebControls.TextBox txtPassword;
        protected global::System.Web.UI.WebControls.TextBox txtSvnExe;
    }
}
