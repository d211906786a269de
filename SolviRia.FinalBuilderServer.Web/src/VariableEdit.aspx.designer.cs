using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;

namespace SolviRia.FinalBuilderServer.Web
{
    public partial class VariableEdit
    {
        protected DropDownList DropDownListVariables;
        protected RequiredFieldValidator RequiredFieldValidatorVariables;
        protected Label LabelVariablesHint;
        protected Label LabelComment;
        protected Label LabelDefaultValue;
        protected Label LabelPersistent;
        protected Label LabelEnvironment;
        protected TextBox TextBoxValue;
        protected CheckBox CheckBoxSpecialType;
        protected DropDownList DropDownSpecialTypes;
        protected CheckBox CheckBoxActive;
        protected HtmlTableRow RowPrompt;
        protected CheckBox CheckBoxPrompt;
        protected HtmlTableRow RowPromptType;
        protected DropDownList DropDownListPromptType;
        protected HtmlTableRow RowAvailableValues;
        protected TextBox TextBoxAvailableValues;
        protected Label LabelAvailableValues;
        protected Label LabelError;
        protected Label LabelMacroWarning;
        protected Label LabelPersistentWarning;
        protected Label LabelNotes;
        protected Button ButtonSave;
        protected Button ButtonCancel;
    }
}
