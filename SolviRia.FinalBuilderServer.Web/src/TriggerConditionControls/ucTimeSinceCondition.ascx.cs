/*
 * Edits a TimeSinceCondition: an interval with a unit, whether it counts from the last run or from
 * the last run of one chosen trigger, and whether the delay updates automatically. Page_Load wires
 * the client-side toggle for the trigger list and fills that list from the current project's
 * triggers. LoadValues shows the interval in the largest whole unit, and SaveValues converts the
 * entered number back to a TimeSpan.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using SolviRia.FinalBuilderServer;
using SolviRia.FinalBuilderServer.ServerAPI.UpdatableObject;
using SolviRia.FinalBuilderServer.Conditions;
using SolviRia.FinalBuilderServer.Web.Classes;

namespace SolviRia.FinalBuilderServer.Web.TriggerConditionControls
{
    [ViewStateModeById]
    public partial class ucTimeSinceCondition : CommonUserControl, ITriggerConditionUserControl, IUpdatableUserEditControl<ConditionDef>
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            // Both radio buttons get the same toggleElement call with the trigger span and
            // last-triggered button IDs, so one script call serves either click.
            RadioButtonLastRun.Attributes.Add("onclick", string.Format("toggleElement('{0}', '{1}', 'inline')", spanLastTriggered.ClientID, RadioButtonLastTriggered.ClientID));
            RadioButtonLastTriggered.Attributes.Add("onclick", string.Format("toggleElement('{0}', '{1}', 'inline')", spanLastTriggered.ClientID, RadioButtonLastTriggered.ClientID));
            BindTriggers();
        }

        private void BindTriggers()
        {
            // The list is bound only while empty, so the second call from LoadValues and later
            // postbacks do not rebind it; with no project name or no project found it stays empty.
            if (DropDownListTriggers.Items.Count == 0)
            {
                string projectName = ProjectPage.GetProjectName(Page);
                if (!String.IsNullOrEmpty(projectName))
                {
                    SolviRia.FinalBuilderServer.ServerAPI.ProjectDef project = CommonPage.GetProject(CommonPage.AuthenticationToken, projectName);
                    if (project != null)
                    {
                        DropDownListTriggers.DataSource = project.Triggers;
                        DropDownListTriggers.DataBind();
                    }
                }
            }
            
            
        }

        public void InitialiseControls()
        {

        }

        public void LoadValues(ConditionDef condition)
        {
            BindTriggers();
            TimeSinceCondition timeSinceCondition = condition as TimeSinceCondition;
            
            // Picks the largest unit that divides the interval exactly: 2880 minutes shows as 2
            // Days, 120 as 2 Hours and 90 as 90 Minutes; a zero interval shows as 0 Days.
            if(timeSinceCondition.Time.TotalMinutes % (24*60) == 0)
            {
                TextBoxTime.Text = timeSinceCondition.Time.TotalDays.ToString();
                DropDownListTimeUnits.SelectedIndex = DropDownListTimeUnits.Items.IndexOf(DropDownListTimeUnits.Items.FindByText("Days"));
            }
            else
                if(timeSinceCondition.Time.TotalMinutes % 60 == 0)
                {
                    TextBoxTime.Text = timeSinceCondition.Time.TotalHours.ToString();
                    DropDownListTimeUnits.SelectedIndex = DropDownListTimeUnits.Items.IndexOf(DropDownListTimeUnits.Items.FindByText("Hours"));    
                }
                else
                {
                    TextBoxTime.Text = timeSinceCondition.Time.TotalMinutes.ToString();
                    DropDownListTimeUnits.SelectedIndex = DropDownListTimeUnits.Items.IndexOf(DropDownListTimeUnits.Items.FindByText("Minutes"));    
                }

            if(timeSinceCondition.Type == TimeSinceType.LastRun)
            {
                RadioButtonLastRun.Checked = true;
                RadioButtonLastTriggered.Checked = false;
                spanLastTriggered.Style["display"] = "none";
            }
            else
            {
                RadioButtonLastRun.Checked = false;
                RadioButtonLastTriggered.Checked = true;
                spanLastTriggered.Style["display"] = "inline";
                // The trigger is matched by value against TriggerId; a trigger that is not in the
                // list gives index -1.
                DropDownListTriggers.SelectedIndex = DropDownListTriggers.Items.IndexOf(DropDownListTriggers.Items.FindByValue(timeSinceCondition.TriggerId));    
            }
            CheckBoxDynamicDelay.Checked = timeSinceCondition.UpdateDelayAutomatically;
        }

        public void SaveValues(ConditionDef condition)
        {
            TimeSinceCondition timeSinceCondition = condition as TimeSinceCondition;
            int timeInMinutes;
            // Text that is not a whole number leaves Time unchanged while the other fields are
            // still saved. Any unit other than Days or Hours counts as minutes, and 3 with Hours
            // gives 03:00:00.
            if(int.TryParse(TextBoxTime.Text, out timeInMinutes))
            {
                if (string.Equals(DropDownListTimeUnits.SelectedItem.Text, "Days"))
                   timeSinceCondition.Time = new TimeSpan(timeInMinutes, 0, 0, 0);
                else
                   if (string.Equals(DropDownListTimeUnits.SelectedItem.Text, "Hours"))
                       timeSinceCondition.Time = new TimeSpan(timeInMinutes, 0, 0);
                   else
                       timeSinceCondition.Time = new TimeSpan(0, timeInMinutes, 0);
            }

            timeSinceCondition.Type = RadioButtonLastRun.Checked ? TimeSinceType.LastRun : TimeSinceType.LastTriggeredRun;
            // TriggerId is only overwritten for the last-triggered option, so a LastRun condition
            // keeps whatever id it had.
            if (RadioButtonLastTriggered.Checked)
                timeSinceCondition.TriggerId = DropDownListTriggers.SelectedValue;

            timeSinceCondition.UpdateDelayAutomatically = CheckBoxDynamicDelay.Checked;
        }
    }
}
