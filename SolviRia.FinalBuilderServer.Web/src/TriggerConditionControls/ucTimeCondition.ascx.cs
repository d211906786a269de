/*
 * Edits a TimeCondition's begin and end time of day and its dynamic delay flag. Both drop-down
 * lists are filled with every five-minute time of the day. LoadValues selects the entries matching
 * the stored times, and SaveValues parses the selected texts back into DateTime values.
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
    public partial class ucTimeCondition : CommonUserControl, ITriggerConditionUserControl, IUpdatableUserEditControl<ConditionDef>
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            FillTimes();
        }

        private void FillTimes()
        {
            // Filling only when both lists are empty stops the repeated calls from Page_Load and
            // LoadValues from adding duplicate entries; on postback the items come back from view
            // state.
            if (DropDownListTimeBegin.Items.Count == 0 && DropDownListTimeEnd.Items.Count== 0)
            {
            //Fill the hours in 5 min intervals (02:15)
            string time;
            // 24 hours times 12 five-minute steps gives 288 entries, from 00:00 to 23:55.
            for (int i = 0; i < 24; i++)
            {
                for (int j = 0; j < 60; j+=5)
                {
                    time = string.Format("{0:00}:{1:00}", i, j);
                    DropDownListTimeBegin.Items.Add(new ListItem(time));
                    DropDownListTimeEnd.Items.Add(new ListItem(time));
                }
            }
            
            }
        }
        public void InitialiseControls()
        {

        }

        public void LoadValues(ConditionDef condition)
        {
            FillTimes();
            TimeCondition timeCondition = condition as TimeCondition;
            string beginTime = string.Format("{0:00}:{1:00}", timeCondition.BeginTime.Hour, timeCondition.BeginTime.Minute);
            string endTime = string.Format("{0:00}:{1:00}", timeCondition.EndTime.Hour, timeCondition.EndTime.Minute);
            // A stored time off the five-minute grid, such as 09:07, has no matching item, so
            // IndexOf returns -1.
            DropDownListTimeBegin.SelectedIndex = DropDownListTimeBegin.Items.IndexOf(DropDownListTimeBegin.Items.FindByText(beginTime));
            DropDownListTimeEnd.SelectedIndex   = DropDownListTimeEnd.Items.IndexOf(DropDownListTimeEnd.Items.FindByText(endTime));
            CheckBoxDynamicDelay.Checked = timeCondition.DynamicDelay;
            
        }

        public void SaveValues(ConditionDef condition)
        {
            TimeCondition timeCondition = condition as TimeCondition;
            DateTime begin;
            DateTime end;
            // Both texts must parse or neither time is changed; a parsed HH:mm value carries the
            // current date, so only the time of day comes from the list.
            if(DateTime.TryParse(DropDownListTimeBegin.SelectedItem.Text, out begin) && DateTime.TryParse(DropDownListTimeEnd.SelectedItem.Text, out end))
            {
                timeCondition.BeginTime = begin;
                timeCondition.EndTime = end;
            }
            timeCondition.DynamicDelay = CheckBoxDynamicDelay.Checked;
        }
    }
}
