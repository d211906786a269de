namespace SolviRia.FinalBuilderServer.Web.UserControls
{
    public partial class ucErrorLogStatus
    {
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl DivConfigurationError;
        protected global::System.Web.UI.WebControls.ImageButton LinkButtonClear;
        protected global::System.Web.UI.WebControls.Label LabelErrorStatus;
        protected global::System.Web.UI.WebControls.BulletedList ListConfigurationErrors;
    }
}
