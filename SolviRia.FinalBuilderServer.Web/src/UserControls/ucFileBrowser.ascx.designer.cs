namespace SolviRia.FinalBuilderServer.Web.UserControls
{
	public partial class ucFileBrowser
	{
		protected global::System.Web.UI.WebControls.Panel PanelContainer;
		protected global::System.Web.UI.WebControls.TreeView TreeViewFiles;
		protected global::System.Web.UI.WebControls.TextBox TextBoxSelectedPath;
	}
}
