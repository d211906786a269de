namespace SolviRia.FinalBuilderServer.Web.TriggerControls
{
  public partial class ucScriptBasedTrigger
  {
    protected global::System.Web.UI.WebControls.DropDownList DropDownListScriptingLanguage;
    protected global::System.Web.UI.WebControls.TextBox TextBoxInstallDir;
    protected global::System.Web.UI.WebControls.TextBox TextBoxOnExecuteScript;
    protected global::System.Web.UI.HtmlControls.HtmlTableRow lastExecutionMessage;
    protected global::System.Web.UI.WebControls.TextBox TextBoxDebugMessages;
  }
}
