namespace SolviRia.FinalBuilderServer.Web
{
    public partial class ApplicationLog
    {
        protected global::System.Web.UI.UpdatePanel UpdatePanelApplicationLog;

        protected global::System.Web.UI.WebControls.DropDownList DropDownListLogs;

        protected global::System.Web.UI.WebControls.HiddenField HiddenFieldCount;

        protected global::System.Web.UI.WebControls.GridView GridViewApplicationLog;

        protected global::System.Web.UI.WebControls.LinkButton LinkButtonMore;

        protected global::System.Web.UI.WebControls.LinkButton LinkButtonToggleDiagnosticLogging;

        protected global::System.Web.UI.WebControls.Button ButtonReturn;
    }
}
