namespace SolviRia.FinalBuilderServer.Web.UserControls
{
	public partial class ucFailedProjectLabel
	{
		protected global::System.Web.UI.WebControls.HyperLink HyperLinkResponsibleUser;
		protected global::System.Web.UI.WebControls.Image ImageResponsibleUser;
		protected global::SolviRia.FinalBuilderServer.Web.Classes.FloatingPanel FloatingProjectResponsiblity;
		protected global::System.Web.UI.WebControls.Image ImageFailedBuild;
		protected global::SolviRia.FinalBuilderServer.Web.UserControls.ucProjectFailureResponsibilityDetails FailureDetails;
	}
}
