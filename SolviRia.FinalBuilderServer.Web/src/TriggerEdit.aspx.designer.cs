namespace SolviRia.FinalBuilderServer.Web
{
  public partial class TriggerEdit
  {
    protected global::System.Web.UI.WebControls.Label lblTitle;
    protected global::System.Web.UI.WebControls.TextBox txtTriggerName;
    protected global::System.Web.UI.WebControls.RequiredFieldValidator RequiredFieldValidator1;
    protected global::System.Web.UI.WebControls.TextBox txtDescription;
    protected global::System.Web.UI.WebControls.DropDownList cbTriggerTypes;
    protected global::System.Web.UI.HtmlControls.HtmlTableRow trTriggerErrors;
    protected global::System.Web.UI.WebControls.Label lblErrorText;
    protected global::System.Web.UI.HtmlControls.HtmlTableRow trLongRunningTrigger;
    protected global::System.Web.UI.WebControls.Label lblHungTrigger;
    protected global::System.Web.UI.WebControls.Button btnTerminateTrigger;
    protected global::System.Web.UI.WebControls.CheckBox cbActive;
    protected global::System.Web.UI.WebControls.CheckBox chkReset;
    protected global::System.Web.UI.WebControls.Label lblLastTriggered;
    protected global::System.Web.UI.WebControls.DropDownList DropDownListQueueingBehaviour;
    protected global::System.Web.UI.WebControls.TextBox TextBoxPollingInterval;
    protected global::System.Web.UI.WebControls.Label LabelPollingIntervalHint;
    protected global::System.Web.UI.HtmlControls.HtmlTableRow trTriggerDelay;
    protected global::System.Web.UI.WebControls.TextBox txtDelay;
    protected global::System.Web.UI.WebControls.RegularExpressionValidator validateDelay;
    protected global::System.Web.UI.WebControls.TextBox TextBoxComparisonTimeOffset;
    protected global::System.Web.UI.WebControls.RegularExpressionValidator RegularExpressionValidatorComparisonTimeOffset;
    protected global::System.Web.UI.HtmlControls.HtmlTableRow trTriggerTimeout;
    protected global::System.Web.UI.WebControls.TextBox TextBoxProcessTimeout;
    protected global::System.Web.UI.WebControls.RegularExpressionValidator RegularExpressionValidatorProcessTimeout;
    protected global::System.Web.UI.HtmlControls.HtmlTableRow rowMapNetworkShare;
    protected global::System.Web.UI.WebControls.DropDownList DropDownListDrive;
    protected global::System.Web.UI.WebControls.TextBox TextBoxShare;
    protected global::System.Web.UI.WebControls.TextBox TextBoxMappingUsername;
    protected global::System.Web.UI.WebControls.TextBox TextBoxMappingPassword;
    protected global::SolviRia.FinalBuilderServer.Web.UserControls.ProjectVariableEditor.ucInlineVariableEditor edtTriggerVariables;
    protected global::System.Web.UI.WebControls.PlaceHolder PlaceHolder1;
    protected global::System.Web.UI.WebControls.PlaceHolder placeholderExcludeFiles;
    protected global::System.Web.UI.WebControls.Label lblError;
    protected global::System.Web.UI.WebControls.Button btnSave;
    protected global::System.Web.UI.WebControls.Button btnCancel;
    protected global::System.Web.UI.HtmlControls.HtmlTable tblNotes;
    protected global::System.Web.UI.WebControls.PlaceHolder placeholderNotes;
  }
}
