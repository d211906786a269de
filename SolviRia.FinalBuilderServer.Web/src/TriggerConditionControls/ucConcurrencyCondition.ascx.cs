/*
 * Edits a concurrency condition's project list, where a single "*" entry means all projects and
 * otherwise the entries are project names. Page_Load attaches client-side toggles to both radio
 * buttons and fills the project list box. LoadValues binds the list before it selects items, and
 * it sets the radios and the visibility of the project div from the condition. SaveValues writes
 * the radio choice and the list selection back into the same condition object.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;

using SolviRia.FinalBuilderServer.Web.Classes;
using SolviRia.FinalBuilderServer.Conditions;
using SolviRia.FinalBuilderServer.ServerAPI.UpdatableObject;

namespace SolviRia.FinalBuilderServer.Web.TriggerConditionControls
{
  [ViewStateModeById]
  public class ucConcurrencyCondition : CommonUserControl, ITriggerConditionUserControl, IUpdatableUserEditControl<ConditionDef>
  {
    protected Label LabelProjects;
    protected Panel PanelProjects;
    protected HtmlInputRadioButton RadioButtonAllProjects;
    protected Label LabelRadioButtonAllProjects;
    protected HtmlInputRadioButton RadioButtonSelectedProjects;
    protected Label LabelRadioButtonSelectedProjects;
    protected HtmlGenericControl DivProjects;
    protected ListBox ListBoxProjects;
    protected Label LabelProjectHint;

    protected void Page_Load(object sender, EventArgs e)
    {
      // Both radios call the same script with the div id and the "selected projects" radio id, so
      // the div's display can follow that radio.
      RadioButtonAllProjects.Attributes.Add("onclick", string.Format("toggleElement('{0}', '{1}', 'block')", DivProjects.ClientID, RadioButtonSelectedProjects.ClientID));
      RadioButtonSelectedProjects.Attributes.Add("onclick", string.Format("toggleElement('{0}', '{1}', 'block')", DivProjects.ClientID, RadioButtonSelectedProjects.ClientID));
      BindProjects();
    }

    public void InitialiseControls()
    {
    }

    private void BindProjects()
    {
      // A non-null DataSource means the list was already bound during this request, so the
      // projects are fetched only once even though Page_Load and LoadValues both call this method.
      if (ListBoxProjects.DataSource != null)
        return;

      ListBoxProjects.DataSource = CommonPage.GetAllProjects(CommonPage.AuthenticationToken);
      ListBoxProjects.DataBind();
    }

    public void LoadValues(ConditionDef condition)
    {
      ConcurrencyCondition concurrencyCondition = condition as ConcurrencyCondition;

      BindProjects();
      // Any "*" entry selects all projects, even when other names are also present.
      if (concurrencyCondition.Projects.Contains("*"))
      {
        RadioButtonAllProjects.Checked = true;
        RadioButtonSelectedProjects.Checked = false;
        DivProjects.Style["display"] = "none";
      }
      else
      {
        RadioButtonAllProjects.Checked = false;
        RadioButtonSelectedProjects.Checked = true;
        DivProjects.Style["display"] = "block";
        // Names with no matching list item are skipped; for ["A", "Gone"], only A is selected.
        foreach (string projectName in concurrencyCondition.Projects)
        {
          ListItem item = ListBoxProjects.Items.FindByValue(projectName);
          if (item != null)
            item.Selected = true;
        }
      }
    }

    public void SaveValues(ConditionDef condition)
    {
      ConcurrencyCondition concurrencyCondition = condition as ConcurrencyCondition;
      if (RadioButtonAllProjects.Checked)
      {
        // "All projects" replaces the whole list with the single "*" entry.
        concurrencyCondition.Projects.Clear();
        concurrencyCondition.Projects.Add("*");
      }
      else if (RadioButtonSelectedProjects.Checked)
      {
        concurrencyCondition.Projects.Clear();
        // Only selected items are saved, so choosing the second radio with nothing selected leaves
        // Projects empty. When neither radio is checked, Projects is left unchanged.
        foreach (ListItem item in ListBoxProjects.Items)
        {
          if (item.Selected)
            concurrencyCondition.Projects.Add(item.Value);
        }
      }
    }
  }
}
