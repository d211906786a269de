namespace SolviRia.FinalBuilderServer.Web.TriggerControls
{
  public partial class ucProjectCompletionTrigger
  {
    protected global::System.Web.UI.WebControls.DropDownList DropDownListProjects;
    protected global::System.Web.UI.WebControls.DropDownList DropDownListResult;
    protected global::System.Web.UI.WebControls.DropDownList DropDownListStartedBy;
  }
}
