namespace SolviRia.FinalBuilderServer.Web
{
    public partial class UserPreferences
    {
        protected global::System.Web.UI.WebControls.TextBox TextBoxName;
        protected global::System.Web.UI.WebControls.RequiredFieldValidator RequiredFieldValidatorName;
        protected global::System.Web.UI.WebControls.Label LabelName;
        protected global::System.Web.UI.WebControls.TextBox TextBoxEmail;
        protected global::System.Web.UI.WebControls.RequiredFieldValidator RequiredFieldValidatorEmail;
        protected global::System.Web.UI.WebControls.RegularExpressionValidator RegularExpressionValidatorEmail;
        protected global::System.Web.UI.WebControls.Label LabelEmailHint;
        protected global::System.Web.UI.WebControls.TextBox TextBoxPhoneNumber;
        protected global::System.Web.UI.WebControls.Label LabelPhoneHint;
        protected global::System.Web.UI.HtmlControls.HtmlTableRow RowSetPassword;
        protected global::System.Web.UI.WebControls.CheckBox CheckBoxResetPassword;
        protected global::System.Web.UI.WebControls.Panel PanelChangePassword;
        protected global::System.Web.UI.WebControls.TextBox TextBoxOldPassword;
        protected global::System.Web.UI.WebControls.RequiredFieldValidator RequiredFieldValidatorOldPassword;
        protected global::System.Web.UI.WebControls.TextBox TextBoxNewPassword;
        protected global::System.Web.UI.WebControls.RequiredFieldValidator RequiredFieldValidatorNewPassword;
        protected global::System.Web.UI.WebControls.TextBox TextBoxPasswordRepeated;
        protected global::System.Web.UI.WebControls.CompareValidator CompareValidatorPasswordRepeated;
        protected global::System.Web.UI.HtmlControls.HtmlTableRow RowLanguage;
        protected global::System.Web.UI.WebControls.DropDownList DropDownListLanguage;
        protected global::System.Web.UI.WebControls.DropDownList DropDownListFormat;
        protected global::System.Web.UI.WebControls.Label LabelFormatHint;
        protected global::System.Web.UI.WebControls.DropDownList DropDownListThemes;
        protected global::System.Web.UI.WebControls.Label LabelThemeHint;
        protected global::System.Web.UI.WebControls.Label LabelNotes;
        protected global::System.Web.UI.WebControls.Label lblError;
        protected global::System.Web.UI.WebControls.Button ButtonSave;
        protected global::System.Web.UI.WebControls.Button ButtonCancel;
    }
}
