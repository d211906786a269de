namespace SolviRia.FinalBuilderServer.Web
{
    public partial class ProjectUserOverrides
    {
        protected global::SolviRia.FinalBuilderServer.Web.SecureControls.SecurePanel SecurePanelProject;
        protected global::SolviRia.FinalBuilderServer.Web.SecureControls.SecureLabel lblAccess;
        protected global::System.Web.UI.WebControls.GridView gvAccess;
        protected global::System.Web.UI.WebControls.Button btnSave;
        protected global::System.Web.UI.WebControls.Button btnCancel;
    }
}
