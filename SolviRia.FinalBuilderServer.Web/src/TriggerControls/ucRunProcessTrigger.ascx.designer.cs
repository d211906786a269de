namespace SolviRia.FinalBuilderServer.Web.TriggerControls
{
    public partial class ucRunProcessTrigger
    {
        protected global::System.Web.UI.HtmlControls.HtmlTableRow trLastOutputHeader;
        protected global::System.Web.UI.HtmlControls.HtmlTableRow trLastOutputButton;
        protected global::System.Web.UI.WebControls.LinkButton btnViewOutput;
        protected global::System.Web.UI.HtmlControls.HtmlTableRow trLastOutput;
        protected global::System.Web.UI.WebControls.TextBox txtLastOutput;
        protected global::System.Web.UI.WebControls.LinkButton btnHideOutput;
        protected global::System.Web.UI.WebControls.TextBox txtProcessName;
        protected global::System.Web.UI.WebControls.RequiredFieldValidator procRequireD;
        protected global::System.Web.UI.WebControls.TextBox txtWorkingDir;
        protected global::System.Web.UI.WebControls.TextBox txtArguments;
        protected global::System.Web.UI.WebControls.CheckBox chkVerboseLogging;
        protected global::System.Web.UI.WebControls.CheckBox chkStdOut;
        protected global::System.Web.UI.HtmlControls.HtmlTableRow ProcessDetails;
        protected global::System.Web.UI.WebControls.TextBox txtStdOut;
        protected global::System.Web.UI.WebControls.RadioButton rbMatchIfFound;
        protected global::System.Web.UI.WebControls.RadioButton rbMatchIfNotFound;
        protected global::System.Web.UI.WebControls.CheckBox chkRegExp;
        protected global::System.Web.UI.WebControls.CheckBox chkExitCode;
        protected global::System.Web.UI.HtmlControls.HtmlTableRow ExitCodeDetails;
        protected global::System.Web.UI.WebControls.TextBox txtEditCode;
        protected global::System.Web.UI.WebControls.CheckBox chkFileSystem;
        protected global::System.Web.UI.HtmlControls.HtmlTableRow trFileSystemDetails;
        protected global::System.Web.UI.WebControls.TextBox txtFileSpec;
        protected global::System.Web.UI.WebControls.CheckBox chkRecurse;
        protected global::System.Web.UI.WebControls.CustomValidator minimumOneMethodValidator;
        protected global::System.Web.UI.WebControls.RadioButtonList RadioButtonListTriggerOutput;
        protected global::System.Web.UI.WebControls.Panel PanelFilteredOutput;
        protected global::System.Web.UI.WebControls.TextBox TextBoxFilter;
    }
}
