/*
 * Edits a last-result dependency condition: the project it depends on and the required result,
 * true or false. The project drop-down is bound once per request, from either Page_Load or
 * LoadValues. The selections load from, and save back into, the same condition object.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

using SolviRia.FinalBuilderServer.Web.Classes;
using SolviRia.FinalBuilderServer.Conditions;
using SolviRia.FinalBuilderServer.ServerAPI.UpdatableObject;

namespace SolviRia.FinalBuilderServer.Web.TriggerConditionControls
{
  [ViewStateModeById]
  public class ucDependencyCondition : CommonUserControl, ITriggerConditionUserControl, IUpdatableUserEditControl<ConditionDef>
  {
    protected DropDownList DropDownListProjects;
    protected RadioButtonList RadioBoxListResult;

    protected void Page_Load(object sender, EventArgs e)
    {
      BindProjects();
    }

    private void BindProjects()
    {
      // Already bound in this request, for example by LoadValues, so the project list is not
      // fetched again.
      if (DropDownListProjects.DataSource != null)
        return;

			ServerAPI.ProjectCollection Projects = CommonPage.GetAllProjects(CommonPage.AuthenticationToken);
      DropDownListProjects.DataSource = Projects;
      DropDownListProjects.DataBind();
    }

    public void InitialiseControls()
    {
    }

    public void LoadValues(ConditionDef condition)
    {
      LastResultCondition lastResultCondition = condition as LastResultCondition;
      BindProjects();
      // A value with no matching item gives IndexOf(null), which is -1 and clears the selection.
      DropDownListProjects.SelectedIndex = DropDownListProjects.Items.IndexOf(DropDownListProjects.Items.FindByValue(lastResultCondition.ProjectId));
      // The boolean becomes "True" or "False", so the radio item values must be those strings to
      // match.
      RadioBoxListResult.SelectedIndex = RadioBoxListResult.Items.IndexOf(RadioBoxListResult.Items.FindByValue(lastResultCondition.RequiredResult.ToString()));
    }

    public void SaveValues(ConditionDef condition)
    {
      LastResultCondition lastResultCondition = condition as LastResultCondition;
      lastResultCondition.ProjectId = DropDownListProjects.SelectedValue;
      // Convert.ToBoolean accepts "True" or "False" in any case; an empty selected value throws a
      // FormatException.
      lastResultCondition.RequiredResult = Convert.ToBoolean(RadioBoxListResult.SelectedValue);
    }
  }
}
