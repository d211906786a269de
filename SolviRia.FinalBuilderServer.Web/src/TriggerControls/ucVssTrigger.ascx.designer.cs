namespace SolviRia.FinalBuilderServer.Web.TriggerControls
{
    public partial class ucVssTrigger
    {
        protected global::System.Web.UI.WebControls.RadioButton rbSelectProject;
        protected global::System.Web.UI.WebControls.TextBox txtProject;
        protected global::System.Web.UI.WebControls.RadioButton rbWorkFolder;
        protected global::System.Web.UI.WebControls.TextBox txtWorkFolder;
        protected global::System.Web.UI.WebControls.CheckBox chkRecurse;
        protected global::System.Web.UI.WebControls.CheckBox chkGetLatest;
        protected global::System.Web.UI.WebControls.CheckBox CheckBoxOverwriteWritableOnGet;
        protected global::System.Web.UI.WebControls.TextBox txtUsername;
        protected global::System.Web.UI.WebControls.RequiredFieldValidator validateUsername;
        protected global::System.Web.UI.WebControls.CheckBox chkSetPassword;
        protected global::System.Web.UI.WebControls.TextBox txtPassword;
        protected global::System.Web.UI.WebControls.TextBox txtSSExe;
        protected global::System.Web.UI.WebControls.TextBox txtSSDir;
        protected global::System.Web.UI.WebControls.DropDownList DropDownListLocales;
    }
}
