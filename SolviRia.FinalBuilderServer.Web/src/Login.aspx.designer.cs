namespace SolviRia.FinalBuilderServer.Web
{
	public partial class LoginPage
	{
		protected global::SolviRia.FinalBuilderServer.Web.Classes.FBSLogin LoginControl;
		protected global::System.Web.UI.WebControls.Label LabelDefaultUser;
	}
}
