namespace SolviRia.FinalBuilderServer.Web
{
	public partial class ConditionEdit
	{
		protected global::System.Web.UI.WebControls.TextBox TextBoxName;
		protected global::System.Web.UI.WebControls.RequiredFieldValidator RequiredFieldValidatorName;
		protected global::System.Web.UI.WebControls.Label LabelNameHint;
		protected global::System.Web.UI.WebControls.TextBox TextBoxDescription;
		protected global::System.Web.UI.WebControls.Label LabelDescriptionHint;
		protected global::System.Web.UI.WebControls.DropDownList DropDownListType;
		protected global::System.Web.UI.WebControls.Label LabelTypeHint;
		protected global::System.Web.UI.WebControls.CheckBox CheckBoxActive;
		protected global::System.Web.UI.WebControls.Label LabelActiveHint;
		protected global::System.Web.UI.WebControls.Panel PanelIncludedTriggers;
		protected global::System.Web.UI.HtmlControls.HtmlInputRadioButton RadioButtonAllTriggers;
		protected global::System.Web.UI.WebControls.Label LabelAllTriggers;
		protected global::System.Web.UI.HtmlControls.HtmlInputRadioButton RadioButtonAllTriggersAndUsers;
		protected global::System.Web.UI.WebControls.Label LabelAllTriggersAndUsers;
		protected global::System.Web.UI.HtmlControls.HtmlInputRadioButton RadioButtonSelectedTriggers;
		protected global::System.Web.UI.WebControls.Label LabelSelectedTriggers;
		protected global::System.Web.UI.WebControls.Panel PanelSelectedTriggers;
		protected global::System.Web.UI.WebControls.ListBox ListBoxTriggers;
		protected global::System.Web.UI.WebControls.Label LabelSelectTriggers;
		protected global::System.Web.UI.WebControls.PlaceHolder PlaceHolderConditionControl;
		protected global::System.Web.UI.WebControls.Panel PanelConditionAction;
		protected global::System.Web.UI.HtmlControls.HtmlInputRadioButton RadioButtonIgnore;
		protected global::System.Web.UI.WebControls.Label LabelRadioButtonIgnore;
		protected global::System.Web.UI.HtmlControls.HtmlInputRadioButton RadioButtonPostpone;
		protected global::System.Web.UI.WebControls.Label LabelRadioButtonPostpone;
		protected global::System.Web.UI.HtmlControls.HtmlGenericControl SpanPostponeBuild;
		protected global::System.Web.UI.WebControls.Label LabelPostponeBuild;
		protected global::System.Web.UI.WebControls.TextBox TextBoxDelay;
		protected global::System.Web.UI.WebControls.DropDownList DropDownListUnits;
		protected global::System.Web.UI.WebControls.RangeValidator RangeValidatorDelay;
		protected global::System.Web.UI.WebControls.RequiredFieldValidator RequiredFieldValidatorDelay;
		protected global::System.Web.UI.WebControls.Label LabelError;
		protected global::System.Web.UI.WebControls.Button ButtonSave;
		protected global::System.Web.UI.WebControls.Button ButtonCancel;
	}
}
