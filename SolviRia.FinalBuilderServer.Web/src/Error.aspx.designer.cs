namespace SolviRia.FinalBuilderServer.Web
{
    public partial class Error
    {
        protected global::System.Web.UI.HtmlControls.HtmlHead HeadError;
        protected global::System.Web.UI.HtmlControls.HtmlForm formError;
        protected global::System.Web.UI.WebControls.Image ImageLogo;
        protected global::System.Web.UI.WebControls.Image ImageHelp;
        protected global::System.Web.UI.WebControls.HyperLink HyperLinkStatus;
        protected global::System.Web.UI.WebControls.ImageButton ImageEmailImage;
        protected global::System.Web.UI.WebControls.LinkButton LinkButtonEmail;
        protected global::System.Web.UI.WebControls.ImageButton ImageSaveImage;
        protected global::System.Web.UI.WebControls.LinkButton LinkButtonSave;
        protected global::System.Web.UI.WebControls.Label LabelError;
        protected global::System.Web.UI.WebControls.Label lblError;
        protected global::System.Web.UI.WebControls.Label lblDetails;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl ParagraphInnerException;
        protected global::System.Web.UI.WebControls.Label lblInnerException;
        protected global::System.Web.UI.WebControls.LinkButton LinkButtonShowStackTrace;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl SpanStackTrace;
    }
}
