namespace SolviRia.FinalBuilderServer.Web.UserControls
{
    public partial class ucVariablePrompt
    {
        protected global::System.Web.UI.WebControls.Panel PanelContent;
        protected global::System.Web.UI.WebControls.Panel PanelVariableValues;
    }
}
