namespace SolviRia.FinalBuilderServer.Web.UserControls
{
    public partial class ucProjectSuspension
    {
        protected global::System.Web.UI.WebControls.Label LabelIsSuspended;
        protected global::SolviRia.FinalBuilderServer.Web.SecureControls.SecureSection SecureSectionSuspended;
        protected global::System.Web.UI.WebControls.LinkButton LinkButtonToggleSuspension;
        protected global::SolviRia.FinalBuilderServer.Web.Classes.PopupPanel PopupPanelSuspend;
        protected global::System.Web.UI.WebControls.Image ImageSuspendProject;
        protected global::System.Web.UI.WebControls.Label LabelSuspendProject;
        protected global::System.Web.UI.WebControls.HyperLink HyperLinkPopupPanelClose;
        protected global::System.Web.UI.WebControls.Image ImagePopupPanelClose;
        protected global::System.Web.UI.WebControls.TextBox TextBoxSuspendFor;
        protected global::System.Web.UI.WebControls.DropDownList DropDownListUnits;
        protected global::System.Web.UI.WebControls.TextBox TextBoxReason;
        protected global::System.Web.UI.WebControls.Label LabelSuspendError;
        protected global::System.Web.UI.WebControls.ImageButton ImageButtonSuspend;
        protected global::System.Web.UI.WebControls.LinkButton LinkButtonSuspend;
    }
}
