namespace SolviRia.FinalBuilderServer.Web.UserControls
{
    public partial class ucUpdateNotifier
    {
        protected global::System.Web.UI.WebControls.HyperLink HyperLinkDownload;
        protected global::System.Web.UI.WebControls.LinkButton LinkButtonDismiss;
        protected global::SolviRia.FinalBuilderServer.Web.Classes.PopupPanel PopupPanelUpdate;
        protected global::System.Web.UI.WebControls.HyperLink HyperLinkPopupPanelClose;
        protected global::System.Web.UI.WebControls.Image ImagePopupPanelClose;
        protected global::System.Web.UI.HtmlControls.HtmlTable TableUpdateInformation;
        protected global::System.Web.UI.WebControls.Label LabelCurrentVersion;
        protected global::System.Web.UI.WebControls.Label LabelAvailableVersion;
        protected global::System.Web.UI.WebControls.HyperLink HyperLinkUpdateDownload;
        protected global::System.Web.UI.WebControls.BulletedList BulletedListChangeHistory;
    }
}
