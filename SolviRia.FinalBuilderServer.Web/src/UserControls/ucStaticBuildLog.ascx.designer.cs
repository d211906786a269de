namespace SolviRia.FinalBuilderServer.Web.UserControls
{
    public partial class ucStaticBuildLog
    {
        protected global::System.Web.UI.WebControls.Literal LiteralStaticLog;
    }
}
