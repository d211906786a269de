namespace SolviRia.FinalBuilderServer.Web
{
    public partial class PasswordReminder
    {
        protected global::System.Web.UI.WebControls.Label LabelForgotPassword;
        protected global::System.Web.UI.WebControls.TextBox TextBoxUsername;
        protected global::System.Web.UI.WebControls.Button ButtonSubmit;
        protected global::System.Web.UI.WebControls.Label LabelError;
    }
}
