namespace SolviRia.FinalBuilderServer.Web
{
    public partial class Default
    {
        protected global::System.Web.UI.WebControls.HyperLink HyperLinkDisplay;
        protected global::System.Web.UI.WebControls.DropDownList DropDownListView;
        protected global::System.Web.UI.WebControls.DropDownList DropDownListSortBy;
        protected global::SolviRia.FinalBuilderServer.Web.UserControls.ucProjectFilterControl ProjectFilterControl;
        protected global::System.Web.UI.WebControls.DropDownList DropDownListGroupBy;
        protected global::System.Web.UI.WebControls.ImageButton imgRefresh;
        protected global::System.Web.UI.WebControls.HyperLink LinkRssFeed;
        protected global::System.Web.UI.WebControls.Label LabelHeading;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl DivUserMessage;
        protected global::SolviRia.FinalBuilderServer.Web.SecureControls.SecureHyperLink SecureHyperLinkAddProjectImage;
        protected global::System.Web.UI.WebControls.Image ImageAddProject;
        protected global::SolviRia.FinalBuilderServer.Web.SecureControls.SecureHyperLink HyperLinkAddProject;
        protected global::SolviRia.FinalBuilderServer.Web.SecureControls.SecureHyperLink SecureHyperLinkManageProjectFilesImage;
        protected global::System.Web.UI.WebControls.Image ImageManageProjectFiles;
        protected global::SolviRia.FinalBuilderServer.Web.SecureControls.SecureHyperLink HyperLinkManageProjectFiles;
        protected global::SolviRia.FinalBuilderServer.Web.UserControls.ucUpdateNotifier UpdateNotifier;
        protected global::System.Web.UI.WebControls.Label lblNoBuilds;
        protected global::System.Web.UI.UpdatePanel UpdatePanelProjects;
        protected global::System.Web.UI.WebControls.PlaceHolder PlaceHolderView;
        protected global::System.Web.UI.Timer TimerProjects;
        protected global::System.Web.UI.Timer TimerRunOnce;
        protected global::System.Web.UI.WebControls.Label lblError;
    }
}
