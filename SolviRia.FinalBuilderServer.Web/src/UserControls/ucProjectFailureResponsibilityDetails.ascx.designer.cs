namespace SolviRia.FinalBuilderServer.Web.UserControls
{
	public partial class ucProjectFailureResponsibilityDetails
	{
		protected global::System.Web.UI.WebControls.Panel PanelNoResponsibility;
		protected global::System.Web.UI.WebControls.Panel PanelCurrentResponsibility;
		protected global::System.Web.UI.WebControls.Label LabelResponsibleUser;
		protected global::System.Web.UI.WebControls.Label LabelComment;
	}
}
