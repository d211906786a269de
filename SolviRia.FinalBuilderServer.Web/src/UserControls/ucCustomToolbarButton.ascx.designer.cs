namespace SolviRia.FinalBuilderServer.Web.UserControls
{
	public partial class ucCustomToolbarButton
	{
		protected global::System.Web.UI.WebControls.Panel PanelButtonContainer;
		protected global::System.Web.UI.WebControls.Panel ButtonContents;
	}
}
