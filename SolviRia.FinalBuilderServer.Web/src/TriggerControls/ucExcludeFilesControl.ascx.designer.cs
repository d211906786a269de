namespace SolviRia.FinalBuilderServer.Web.TriggerControls
{
    public partial class ucExcludeFilesControl
    {
        protected global::System.Web.UI.WebControls.TextBox txtExcludeFiles;
        protected global::System.Web.UI.WebControls.CheckBox chkVerbose;
    }
}
