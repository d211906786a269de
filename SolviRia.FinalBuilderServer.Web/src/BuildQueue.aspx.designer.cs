namespace SolviRia.FinalBuilderServer.Web
{
    public partial class BuildQueue
    {
        protected global::System.Web.UI.WebControls.ImageButton ImageButtonRefresh;

        protected global::System.Web.UI.UpdatePanel UpdatePanelProjects;

        protected global::System.Web.UI.WebControls.Repeater RepeaterQueued;

        protected global::System.Web.UI.Timer TimerProjects;

        protected global::System.Web.UI.HtmlControls.HtmlGenericControl DivNoBuilds;

        protected global::System.Web.UI.WebControls.Button ButtonReturn;
    }
}
