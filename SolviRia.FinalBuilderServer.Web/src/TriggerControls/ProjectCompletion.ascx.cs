/*
 * Edits a trigger tied to another project's completion. InitialiseControls fills the project list
 * from the server, and fills the result and started-by lists from two enums, with each member's
 * name as the text and its integer as the value. LoadValues then selects items by those values,
 * and SaveValues parses them back. InitialiseControls must run before LoadValues, since LoadValues
 * can select only items that already exist.
 */
using System;
using SolviRia.FinalBuilderServer.Triggers;
using SolviRia.FinalBuilderServer.Web.Classes;

namespace SolviRia.FinalBuilderServer.Web.TriggerControls
{
  [System.Web.UI.ViewStateModeById]
  public partial class ucProjectCompletionTrigger : CommonUserControl, ITriggerUserControl
  {
    protected void Page_Load(object sender, EventArgs e)
    {
    }

    #region ITriggerUserControl
    public void InitialiseControls()
    {
      // first we populate the projects
      ServerAPI.ProjectCollection projects = CommonPage.GetAllProjects(CommonPage.AuthenticationToken);
      this.DropDownListProjects.DataSource = projects;
      this.DropDownListProjects.DataBind();

      this.DropDownListResult.Items.Clear();
      foreach (ProjectCompletionType type in System.Enum.GetValues(typeof(ProjectCompletionType)))
      {
        // Example: a member with value 2 appears under its name with value "2", and saving turns
        // "2" back into that member through Enum.Parse's numeric form.
        this.DropDownListResult.Items.Add(new System.Web.UI.WebControls.ListItem(System.Enum.GetName(typeof(ProjectCompletionType), type), ((int)type).ToString()));
      }

      this.DropDownListStartedBy.Items.Clear();
      foreach (StartMode mode in System.Enum.GetValues(typeof(StartMode)))
      {
        this.DropDownListStartedBy.Items.Add(new System.Web.UI.WebControls.ListItem(System.Enum.GetName(typeof(StartMode), mode), ((int)mode).ToString()));
      }
    }
    #endregion

    #region IUserControl<T>
    public void LoadValues(ServerAPI.TriggerDef data)
    {
      ProjectCompletionTrigger the_value = data as ProjectCompletionTrigger;

      if (the_value != null)
      {
        // If no item matches, FindByValue gives null, IndexOf gives -1, and setting SelectedIndex
        // to -1 clears the selection.
        this.DropDownListProjects.SelectedIndex = this.DropDownListProjects.Items.IndexOf(this.DropDownListProjects.Items.FindByValue(the_value.ProjectID));
        this.DropDownListResult.SelectedIndex = this.DropDownListResult.Items.IndexOf(this.DropDownListResult.Items.FindByValue(((int)the_value.CompletionType).ToString()));
        this.DropDownListStartedBy.SelectedIndex = this.DropDownListStartedBy.Items.IndexOf(this.DropDownListStartedBy.Items.FindByValue(((int)the_value.StartMode).ToString()));
      }
    }

    public void SaveValues(ServerAPI.TriggerDef data)
    {
      ProjectCompletionTrigger the_value = data as ProjectCompletionTrigger;

      if (the_value != null)
      {
        the_value.ProjectID = this.DropDownListProjects.SelectedValue;
        the_value.CompletionType = (ProjectCompletionType)System.Enum.Parse(typeof(ProjectCompletionType), this.DropDownListResult.SelectedValue);
        the_value.StartMode = (StartMode)System.Enum.Parse(typeof(StartMode), this.DropDownListStartedBy.SelectedValue);
      }
    }
    #endregion
  }
}
