namespace SolviRia.FinalBuilderServer.Web.UserControls
{
	public partial class ucOptionalTextBox
	{
		protected global::System.Web.UI.HtmlControls.HtmlInputCheckBox CheckBoxVisible;
		protected global::System.Web.UI.WebControls.Label LabelCheckBoxText;
		protected global::System.Web.UI.WebControls.TextBox TextBoxValue;
	}
}
