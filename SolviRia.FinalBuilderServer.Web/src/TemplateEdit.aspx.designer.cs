namespace SolviRia.FinalBuilderServer.Web
{
    public partial class TemplateEdit
    {
        protected global::System.Web.UI.WebControls.Label LabelTemplateName;
        protected global::System.Web.UI.WebControls.TextBox TextBoxSubject;
        protected global::System.Web.UI.WebControls.Label LabelSubjectTip;
        protected global::System.Web.UI.WebControls.TextBox TextBoxBody;
        protected global::System.Web.UI.WebControls.Label LabelBodyTip;
        protected global::System.Web.UI.WebControls.GridView GridViewVariables;
        protected global::System.Web.UI.HtmlControls.HtmlTableRow RowProjectVariables;
        protected global::System.Web.UI.WebControls.GridView GridViewProjectVariables;
        protected global::System.Web.UI.WebControls.Label LabelError;
        protected global::System.Web.UI.WebControls.Button ButtonSaveOptions;
        protected global::System.Web.UI.WebControls.Button ButtonCancel;
        protected global::System.Web.UI.WebControls.Button ButtonReset;
    }
}
