namespace SolviRia.FinalBuilderServer.Web.UserControls
{
	public partial class ucToolbarLinkButton
	{
		protected global::System.Web.UI.WebControls.Panel PanelButtonContainer;
		protected global::System.Web.UI.WebControls.Panel ButtonContents;
		protected global::System.Web.UI.WebControls.HyperLink HyperLinkToolbar;
		protected global::System.Web.UI.WebControls.Image ImageToolbar;
		protected global::System.Web.UI.WebControls.Label LabelToolbar;
	}
}
