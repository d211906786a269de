namespace SolviRia.FinalBuilderServer.Web
{
		public partial class ProjectFailureResponsibility
		{
				protected global::SolviRia.FinalBuilderServer.Web.UserControls.ucProjectFailureResponsibilityDetails FailureDetails;
				protected global::System.Web.UI.WebControls.Panel PanelRemoveResponsibility;
				protected global::System.Web.UI.WebControls.Image ImageRemoveResponsibility;
				protected global::System.Web.UI.WebControls.LinkButton LinkButtonRemoveResponsiblity;
				protected global::SolviRia.FinalBuilderServer.Web.SecureControls.SecurePanel SecurePanelResponsibilty;
				protected global::System.Web.UI.WebControls.Panel PanelTakeResponsibility;
				protected global::System.Web.UI.WebControls.Panel PanelSetResponsibility;
				protected global::System.Web.UI.WebControls.Label LabelSetResponsibleUser;
				protected global::System.Web.UI.WebControls.DropDownList DropDownListUsers;
				protected global::System.Web.UI.WebControls.TextBox TextBoxComment;
				protected global::System.Web.UI.WebControls.Button ButtonSet;
				protected global::System.Web.UI.WebControls.Button ButtonCancel;
		}
}
