namespace SolviRia.FinalBuilderServer.Web.UserControls
{
    public partial class ucUnitTestResults
    {
        protected global::System.Web.UI.WebControls.Repeater RepeaterResults;
    }
}
