namespace SolviRia.FinalBuilderServer.Web.TriggerControls
{
    public partial class ucCVSTrigger
    {
        protected global::System.Web.UI.WebControls.RadioButton rbSelectRootModule;
        protected global::System.Web.UI.WebControls.TextBox txtCVSRoot;
        protected global::System.Web.UI.WebControls.TextBox txtModule;
        protected global::System.Web.UI.WebControls.TextBox txtBranch;
        protected global::System.Web.UI.WebControls.RadioButton rbWorkFolder;
        protected global::System.Web.UI.WebControls.TextBox txtWorkFolder;
        protected global::System.Web.UI.WebControls.TextBox txtCVSExe;
    }
}
