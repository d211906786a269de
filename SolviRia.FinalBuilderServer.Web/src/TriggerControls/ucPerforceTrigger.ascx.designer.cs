namespace SolviRia.FinalBuilderServer.Web.TriggerControls
{
    public partial class ucPerforceTrigger
    {
        protected global::System.Web.UI.WebControls.TextBox txtPath;
        protected global::System.Web.UI.WebControls.TextBox txtServer;
        protected global::System.Web.UI.WebControls.RegularExpressionValidator validateServer;
        protected global::System.Web.UI.WebControls.CheckBox chkGetLatest;
        protected global::System.Web.UI.WebControls.TextBox txtClient;
        protected global::System.Web.UI.WebControls.TextBox txtUsername;
        protected global::System.Web.UI.WebControls.CheckBox chkSetPassword;
        protected global::System.Web.UI.WebControls.TextBox txtPassword;
        protected global::System.Web.UI.WebControls.CheckBox CheckBoxUseTickedBasedAuthentication;
        protected global::System.Web.UI.WebControls.TextBox txtP4Exe;
    }
}
