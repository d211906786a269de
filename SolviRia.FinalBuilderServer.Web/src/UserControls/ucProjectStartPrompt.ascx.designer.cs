namespace SolviRia.FinalBuilderServer.Web.UserControls
{
	public partial class ucProjectStartPrompt
	{
		protected global::System.Web.UI.WebControls.Panel PanelVariables;
		protected global::SolviRia.FinalBuilderServer.Web.UserControls.ucVariablePrompt VariablePromptControl;
		protected global::System.Web.UI.WebControls.Panel PanelSuspended;
		protected global::SolviRia.FinalBuilderServer.Web.UserControls.ucUserPopup UserPopupSuspendedBy;
		protected global::System.Web.UI.WebControls.Label LabelSuspendedFor;
		protected global::System.Web.UI.WebControls.Label LabelSuspensionReason;
		protected global::System.Web.UI.WebControls.Panel PanelConcurrentLimit;
		protected global::System.Web.UI.WebControls.Label LabelConcurrentLimit;
		protected global::System.Web.UI.WebControls.Panel PanelRunning;
		protected global::System.Web.UI.WebControls.Panel PanelQueue;
		protected global::System.Web.UI.WebControls.Label LabelQueueCount;
		protected global::System.Web.UI.WebControls.HyperLink HyperLink1;
		protected global::System.Web.UI.WebControls.Panel PanelCondition;
		protected global::System.Web.UI.WebControls.Label LabelConditions;
		protected global::System.Web.UI.WebControls.Label LabelRequeue;
		protected global::System.Web.UI.WebControls.Label LabelCannotQueue;
		protected global::System.Web.UI.WebControls.Panel PanelRadioButtons;
		protected global::System.Web.UI.WebControls.RadioButton RadioQueue;
		protected global::SolviRia.FinalBuilderServer.Web.SecureControls.SecureRadioButton RadioBypass;
		protected global::System.Web.UI.WebControls.ImageButton ImageButtonStart;
		protected global::System.Web.UI.WebControls.LinkButton LinkButtonStart;
	}
}
