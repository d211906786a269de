namespace SolviRia.FinalBuilderServer.Web
{
    public partial class Metrics
    {
        protected global::System.Web.UI.WebControls.Label LabelProjectName;
        protected global::System.Web.UI.WebControls.HyperLink HyperlinkBuilds;
        protected global::SolviRia.FinalBuilderServer.Web.Classes.PopupPanel PopupPanelBuilds;
        protected global::System.Web.UI.WebControls.Label LabelBuildsPopup;
        protected global::System.Web.UI.WebControls.HyperLink HyperLinkPopupPanelClose;
        protected global::System.Web.UI.WebControls.Image ImagePopupPanelClose;
        protected global::System.Web.UI.WebControls.TextBox TextBoxFromBuild;
        protected global::System.Web.UI.WebControls.ImageButton ImageButtonFromCalendar;
        protected global::AjaxControlToolkit.CalendarExtender CalendarExtenderFromBuild;
        protected global::System.Web.UI.WebControls.TextBox TextBoxToBuild;
        protected global::System.Web.UI.WebControls.ImageButton ImageButtonToCalendar;
        protected global::AjaxControlToolkit.CalendarExtender CalendarExtenderToBuild;
        protected global::System.Web.UI.WebControls.CheckBox CheckBoxShowFailed;
        protected global::System.Web.UI.WebControls.LinkButton LinkButtonShowBuilds;
        protected global::System.Web.UI.WebControls.PlaceHolder PlaceholderCategories;
        protected global::System.Web.UI.WebControls.Panel PanelNoMetrics;
    }
}
