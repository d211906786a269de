namespace SolviRia.FinalBuilderServer.Web.TriggerControls
{
  public partial class ucFileTrigger
  {
    protected global::System.Web.UI.WebControls.RadioButton RadioButtonMonitorFile;
    protected global::System.Web.UI.WebControls.Panel PanelMonitorFile;
    protected global::System.Web.UI.WebControls.TextBox TextBoxFile;
    protected global::System.Web.UI.WebControls.RequiredFieldValidator RequiredFieldValidatorFile;
    protected global::System.Web.UI.WebControls.Label LabelFileSpecHint;
    protected global::System.Web.UI.WebControls.RadioButton RadioButtonMonitorDirectory;
    protected global::System.Web.UI.WebControls.Panel PanelMonitorDirectory;
    protected global::System.Web.UI.WebControls.TextBox TextBoxDirectory;
    protected global::System.Web.UI.WebControls.RequiredFieldValidator RequiredFieldValidatorDirectory;
    protected global::System.Web.UI.WebControls.Label Label;
    protected global::System.Web.UI.WebControls.CheckBox CheckBoxRecurse;
    protected global::System.Web.UI.WebControls.CheckBox CheckBoxRegisterSelected;
    protected global::System.Web.UI.WebControls.CheckBoxList CheckBoxListMonitorTypes;
  }
}
