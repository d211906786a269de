namespace SolviRia.FinalBuilderServer.Web
{
    public partial class BuildLog
    {
        protected global::System.Web.UI.WebControls.ImageButton ImageButtonBack;

        protected global::SolviRia.FinalBuilderServer.Web.UserControls.ucLastBuildResultsControl UcLastBuildResultsControl1;

        protected global::SolviRia.FinalBuilderServer.Web.UserControls.ucProjectDetailsControl UcProjectDetailsControl1;

        protected global::System.Web.UI.WebControls.Label LabelError;

        protected global::AjaxControlToolkit.TabContainer TabContainerBuildLog;

        protected global::AjaxControlToolkit.TabPanel TabPanelOverview;

        protected global::SolviRia.FinalBuilderServer.Web.UserControls.ucBuildOverviewControl BuildOverviewControl;

        protected global::AjaxControlToolkit.TabPanel TabPanelDynamicLog;

        protected global::SolviRia.FinalBuilderServer.Web.UserControls.ucToolbarLinkButton ToolBarButtonFull;

        protected global::SolviRia.FinalBuilderServer.Web.UserControls.ucToolbarLinkButton ToolBarButtonErrors;

        protected global::SolviRia.FinalBuilderServer.Web.UserControls.ucToolbarLinkButton ToolbarButtonIgnoredErrors;

        protected global::SolviRia.FinalBuilderServer.Web.UserControls.ucToolbarLinkButton ToolbarButtonRunning;

        protected global::System.Web.UI.WebControls.TextBox TextBoxKeyword;

        protected global::System.Web.UI.WebControls.ImageButton ImageButtonFind;

        protected global::SolviRia.FinalBuilderServer.Web.UserControls.ucDynamicBuildLog DynamicLogControl;

        protected global::AjaxControlToolkit.TabPanel TabPanelStaticLog;

        protected global::System.Web.UI.UpdatePanel UpdatePanelStaticLog;

        protected global::System.Web.UI.WebControls.Button ButtonLoadStaticLog;

        protected global::SolviRia.FinalBuilderServer.Web.UserControls.ucStaticBuildLog StaticLogControl;

        protected global::System.Web.UI.WebControls.HyperLink HyperlinkDownload;

        protected global::System.Web.UI.UpdateProgress UpdateProgressLoadingStatic;

        protected global::AjaxControlToolkit.TabPanel TabPanelUnitTestResults;

        protected global::System.Web.UI.WebControls.Repeater RepeaterUnitTests;
    }
}
