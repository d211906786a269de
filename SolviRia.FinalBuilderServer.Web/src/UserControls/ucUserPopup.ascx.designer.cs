namespace SolviRia.FinalBuilderServer.Web.UserControls
{
    public partial class ucUserPopup
    {
        protected global::System.Web.UI.WebControls.HyperLink HyperLinkUser;
        protected global::SolviRia.FinalBuilderServer.Web.Classes.FloatingPanel PanelUserInformation;
        protected global::System.Web.UI.WebControls.Image ImageUser;
        protected global::System.Web.UI.WebControls.Label LabelName;
        protected global::System.Web.UI.WebControls.Label LabelEmail;
        protected global::System.Web.UI.WebControls.Label LabelPhone;
        protected global::System.Web.UI.WebControls.Label LabelDescription;
    }
}
