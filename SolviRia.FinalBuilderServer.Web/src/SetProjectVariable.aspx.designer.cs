namespace SolviRia.FinalBuilderServer.Web
{
    public partial class SetProjectVariable
    {
        protected global::System.Web.UI.WebControls.Label lblTitle;
        protected global::System.Web.UI.WebControls.DropDownList DropDownListVariables;
        protected global::System.Web.UI.WebControls.CheckBox CheckBoxIncludeMacro;
        protected global::System.Web.UI.WebControls.RequiredFieldValidator RequiredFieldValidatorVariableName;
        protected global::System.Web.UI.WebControls.Table TableVariableInformation;
        protected global::System.Web.UI.WebControls.TableRow RowComment;
        protected global::System.Web.UI.WebControls.Label LabelComment;
        protected global::System.Web.UI.WebControls.TableRow RowDefaultValue;
        protected global::System.Web.UI.WebControls.Label LabelDefaultValue;
        protected global::System.Web.UI.WebControls.Label LabelPersistent;
        protected global::System.Web.UI.WebControls.TableRow RowMacro;
        protected global::System.Web.UI.WebControls.Label LabelMacro;
        protected global::System.Web.UI.WebControls.Label LabelEnvironment;
        protected global::System.Web.UI.WebControls.TextBox txtValue;
        protected global::System.Web.UI.WebControls.Label lblError;
        protected global::System.Web.UI.WebControls.Button btnSave;
        protected global::System.Web.UI.WebControls.Button btnCancel;
    }
}
