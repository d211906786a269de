namespace SolviRia.FinalBuilderServer.Web.UserControls
{
	public partial class ucDynamicBuildLog
	{
		protected global::System.Web.UI.WebControls.TreeView TreeViewBuildLog;
	}
}
