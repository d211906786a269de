/*
 * Edits a TimeTrigger's schedule by moving values between named entries in the trigger's
 * Properties collection and the form's controls. InitialiseControls sets a default date and fills
 * the two time-range lists. LoadValues copies stored properties into controls on first load only,
 * and SaveValues parses the controls back into properties. The frequency radio list decides which
 * schedule panel is visible. RadioButtonListFrequency_SelectedIndexChanged toggles the panels,
 * then calls rbEveryDay_CheckedChanged to refine the daily panel.
 */
using System;
using System.Globalization;
using System.Web.UI.WebControls;
using SolviRia.FinalBuilderServer.ServerAPI;
using SolviRia.FinalBuilderServer.ServerAPI.UpdatableObject;
using SolviRia.FinalBuilderServer.Triggers;
using SolviRia.FinalBuilderServer;

namespace SolviRia.FinalBuilderServer.Web.UserControls
{
    [System.Web.UI.ViewStateModeById]
    public partial class ucTimeTrigger : System.Web.UI.UserControl, ITriggerUserControl, IUpdatableUserEditControl<TriggerDef>
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            // Added on every load, so the rendered interval box calls the client-side
            // ValidateIntervalValue with its own generated client ID whenever its value changes.
            TextBoxIntervalValue.Attributes.Add("onchange", "ValidateIntervalValue(\""+TextBoxIntervalValue.ClientID+"\")");
        }

        /// <summary>
        /// Each list gets a blank item valued "-1", then 288 times from 00:00 to 23:55 in
        /// five-minute steps (24 × 12), with text equal to value. Because it appends, it must run
        /// once per control. A stored time off the five-minute grid, such as 13:47, finds no item.
        /// </summary>
        private void FillTimeBetweenLists()
        {
            DropDownListTimeBetweenEnd.Items.Add(new System.Web.UI.WebControls.ListItem(String.Empty, "-1"));
            DropDownListTimeBetweenStart.Items.Add(new System.Web.UI.WebControls.ListItem(String.Empty, "-1"));
            string timeStr;
            for (int hour = 0; hour < 24; hour++)
            {
                for (int minute = 0; minute < 60; minute += 5)
                {
                    timeStr = string.Format("{0:00}:{1:00}", hour, minute);
                    DropDownListTimeBetweenEnd.Items.Add(new System.Web.UI.WebControls.ListItem(timeStr, timeStr));
                    DropDownListTimeBetweenStart.Items.Add(new System.Web.UI.WebControls.ListItem(timeStr, timeStr));
                }
            }
        }

        #region ITriggerUserControl Members

        /// <summary>
        /// Fills the time-range lists that LoadValues looks up by value, so it must run before
        /// LoadValues. It also sets today's dd-MM-yyyy date as the once-off default.
        /// </summary>
        public void InitialiseControls()
        {
           // The javascript does not run on postback, so you construct the date here
            HiddenFieldOnceOffDate.Value = DateTime.Now.ToString("dd-MM-yyyy");
            FillTimeBetweenLists();
        }

        #endregion

        #region IUpdatableUserEditControl<TriggerDef> Members

        public void LoadValues(TriggerDef triggerdef)
        {
            TimeTrigger timetrig = triggerdef as TimeTrigger;

            // On postback the controls already hold the user's edits, which a reload would
            // overwrite. Panel visibility is also not recomputed on this path.
            if (IsPostBack)
                return;

            // Defaults used when no TimeTrigger is given: day-of-month mode and the first
            // frequency item. They are overridden below when there is one.
            rbDayOfMonth.Checked = true;
            RadioButtonListFrequency.SelectedIndex = 0;

            if (timetrig != null)
            {
                // The stored integer is cast to TriggerFrequency, and its enum name is the item
                // value to find. With no matching item, IndexOf returns -1 and the list has no
                // selection.
                TriggerFrequency freq = (TriggerFrequency)timetrig.Properties["Frequency"].AsInteger;
                var itemFreq = RadioButtonListFrequency.Items.FindByValue(Enum.GetName(typeof(TriggerFrequency), freq));
                RadioButtonListFrequency.SelectedIndex = RadioButtonListFrequency.Items.IndexOf(itemFreq);

                DateTime startDateTime = timetrig.Properties["StartDateTime"].AsDateTime;

                // Hour and minute are matched by two-digit text, so a start of 9:05 selects the
                // items "09" and "05".
                cbHour.SelectedIndex = cbHour.Items.IndexOf(cbHour.Items.FindByText(string.Format("{0:00}", startDateTime.Hour)));
                cbMinute.SelectedIndex = cbMinute.Items.IndexOf(cbMinute.Items.FindByText(string.Format("{0:00}", startDateTime.Minute)));

                // DateTime.MinValue has year 1, so an unset start time falls back to today's date.
                if (startDateTime.Year > 1)
                    HiddenFieldOnceOffDate.Value = startDateTime.ToString("dd-MM-yyyy");
                else
                    HiddenFieldOnceOffDate.Value = DateTime.Now.ToString("dd-MM-yyyy");

                DailySchedule daily = (DailySchedule)timetrig.Properties["DailySchedule"].AsInteger;

                // Only the three listed schedules tick a radio button; any other stored value
                // leaves the radios as they were.
                switch (daily)
                {
                    case DailySchedule.dsEveryDay: rbEveryDay.Checked = true;
                        break;
                    case DailySchedule.dsEveryXDays: rbEveryXdays.Checked = true;
                        break;
                    case DailySchedule.dsWeekdays: rbWeekdays.Checked = true;
                        break;
                }

                txtEveryXdays.Text = timetrig.Properties["DailyFrequency"].AsString;
                txtEveryXweeks.Text = timetrig.Properties["WeeklyFrequency"].AsString;

                chkMonday.Checked = timetrig.Properties["RunOnMonday"].AsBool;
                chkTuesday.Checked = timetrig.Properties["RunOnTuesday"].AsBool;
                chkWednesday.Checked = timetrig.Properties["RunOnWednesday"].AsBool;
                chkThursday.Checked = timetrig.Properties["RunOnThursday"].AsBool;
                chkFriday.Checked = timetrig.Properties["RunOnFriday"].AsBool;
                chkSaturday.Checked = timetrig.Properties["RunOnSaturday"].AsBool;
                chkSunday.Checked = timetrig.Properties["RunOnSunday"].AsBool;

                cbDayOfMonth.Text = timetrig.Properties["DayOfMonth"].AsString;
                rbMonthDayOf.Checked = timetrig.Properties["UseMonth_DayOf"].AsBool;
                rbDayOfMonth.Checked = !rbMonthDayOf.Checked;

                // Month_DayOf is stored as a list position, not a value, and SaveValues writes
                // SelectedIndex back the same way.
                cbMonthWeekDayOf.SelectedIndex = timetrig.Properties["Month_DayOf"].AsInteger;

                int weekNumber = timetrig.Properties["WeekNumber"].AsInteger;
                // Maps the stored week number to item text: -1 is Last, and 1 to 4 are First to
                // Fourth. SaveValues applies the reverse mapping, and any other number leaves the
                // list unchanged.
                switch (weekNumber)
                {
                    case -1:
                        cbWeekNumber.Text = "Last";
                        break;
                    case 1:
                        cbWeekNumber.Text = "First";
                        break;
                    case 2:
                        cbWeekNumber.Text = "Second";
                        break;
                    case 3:
                        cbWeekNumber.Text = "Third";
                        break;
                    case 4:
                        cbWeekNumber.Text = "Fourth";
                        break;
                }

                DropDownListInterval.SelectedIndex = DropDownListInterval.Items.IndexOf(DropDownListInterval.Items.FindByValue(timetrig.Properties["IntervalSchedule"].AsInteger.ToString()));
                TextBoxIntervalValue.Text = timetrig.Properties["IntervalScheduleValue"].AsInteger.ToString();
                // The except-time range is stored as item values such as "13:45", or "-1" for the
                // blank entry.
                DropDownListTimeBetweenStart.SelectedIndex =
                    DropDownListTimeBetweenStart.Items.IndexOf(DropDownListTimeBetweenStart.Items.FindByValue(timetrig.Properties["IntervalExceptTimeFrom"].AsString));
                DropDownListTimeBetweenEnd.SelectedIndex =
                    DropDownListTimeBetweenEnd.Items.IndexOf(DropDownListTimeBetweenEnd.Items.FindByValue(timetrig.Properties["IntervalExceptTimeTo"].AsString));


                IntervalExceptDay exceptOnDay = (IntervalExceptDay)timetrig.Properties["IntervalExceptOnDay"].AsInteger;
                IntervalExceptDay day;
                // IntervalExceptOnDay is a bit mask, and an item is ticked when every bit of its
                // value is set. With a stored mask of 5, an item valued 4 is ticked (5 & 4 == 4)
                // and one valued 2 is not.
                foreach (var item in CheckBoxListDays.Items)
                {
                    day = (IntervalExceptDay)Convert.ToInt32((item as ListItem).Value);
                    (item as ListItem).Selected = (exceptOnDay & day) == day;
                }
            }

            // Runs on every first load, with or without a trigger, so the visible panels match the
            // frequency just selected.
            RadioButtonListFrequency_SelectedIndexChanged(this, EventArgs.Empty);
        }

        public void SaveValues(TriggerDef triggerdef)
        {
            // A direct cast, so a TriggerDef of another type throws InvalidCastException here.
            TimeTrigger timetrig = (TimeTrigger)triggerdef;

            // Create properties cleared them.
            if (timetrig.Properties.Count == 0)
                timetrig.CreateProperties();

            timetrig.Properties["Frequency"].AsInteger = (int)Enum.Parse(typeof(TriggerFrequency), RadioButtonListFrequency.SelectedValue);
                      
            DateTime start;
            // Joins hour, minute and the hidden date. Hour "9" and minute "5" become "09:05" plus
            // a space and the dd-MM-yyyy date, which ParseExact reads with the matching pattern.
            // Non-numeric hour or minute text, or a date in another layout, throws
            // FormatException.
            string dateOnceOf = string.Format("{0:00}:{1:00} {2}", int.Parse(cbHour.Text), int.Parse(cbMinute.Text), HiddenFieldOnceOffDate.Value);
            start = DateTime.ParseExact(dateOnceOf, "HH:mm dd-MM-yyyy", CultureInfo.CurrentCulture);
            timetrig.Properties["StartDateTime"].AsDateTime = start;

            // If several daily radios report checked, the last test wins; if none does, the
            // schedule stays dsEveryDay.
            DailySchedule daily = DailySchedule.dsEveryDay;
            if (rbEveryDay.Checked)
                daily = DailySchedule.dsEveryDay;
            if (rbEveryXdays.Checked)
                daily = DailySchedule.dsEveryXDays;
            if (rbWeekdays.Checked)
                daily = DailySchedule.dsWeekdays;

            timetrig.Properties["DailySchedule"].AsInteger = (int) daily;
            // A blank box skips the write, so the trigger keeps its previous value; non-numeric
            // text makes Int32.Parse throw.
            if (txtEveryXdays.Text != "")
                timetrig.Properties["DailyFrequency"].AsInteger = Int32.Parse(txtEveryXdays.Text);
            if (txtEveryXweeks.Text != "")
                timetrig.Properties["WeeklyFrequency"].AsInteger = Int32.Parse(txtEveryXweeks.Text);

            timetrig.Properties["RunOnMonday"].AsBool = chkMonday.Checked;
            timetrig.Properties["RunOnTuesday"].AsBool = chkTuesday.Checked;
            timetrig.Properties["RunOnWednesday"].AsBool = chkWednesday.Checked;
            timetrig.Properties["RunOnThursday"].AsBool = chkThursday.Checked;
            timetrig.Properties["RunOnFriday"].AsBool = chkFriday.Checked;
            timetrig.Properties["RunOnSaturday"].AsBool = chkSaturday.Checked;
            timetrig.Properties["RunOnSunday"].AsBool = chkSunday.Checked;

            timetrig.Properties["DayOfMonth"].AsInteger = Convert.ToInt32(cbDayOfMonth.Text);
            timetrig.Properties["UseMonth_DayOf"].AsBool = rbMonthDayOf.Checked;
            timetrig.Properties["Month_DayOf"].AsInteger = cbMonthWeekDayOf.SelectedIndex;

            // Text that matches no case saves as week 1, the same as First.
            int weekNumber = 1;
            switch (cbWeekNumber.Text)
            {
                case "Last":
                    weekNumber = -1;
                    break;
                case "First":
                    weekNumber = 1;
                    break;
                case "Second":
                    weekNumber = 2;
                    break;
                case "Third":
                    weekNumber = 3;
                    break;
                case "Fourth":
                    weekNumber = 4;
                    break;

            }
            timetrig.Properties["WeekNumber"].AsInteger = weekNumber;

            timetrig.Properties["IntervalSchedule"].AsInteger = Convert.ToInt32(DropDownListInterval.SelectedValue);
            if (!string.IsNullOrEmpty(TextBoxIntervalValue.Text))
                timetrig.Properties["IntervalScheduleValue"].AsInteger = Convert.ToInt32(TextBoxIntervalValue.Text);

            // Stores the selected strings as they are, so the blank items save as "-1".
            timetrig.Properties["IntervalExceptTimeFrom"].AsString = DropDownListTimeBetweenStart.SelectedValue;
            timetrig.Properties["IntervalExceptTimeTo"].AsString = DropDownListTimeBetweenEnd.SelectedValue;


            // Rebuilds the mask by OR-ing the values of the ticked day items, the inverse of
            // LoadValues. With no items ticked, the stored mask is 0.
            IntervalExceptDay day = 0;
            foreach (var item in CheckBoxListDays.Items)
            {
                if ((item as ListItem).Selected)
                    day |= (IntervalExceptDay)Convert.ToInt32((item as ListItem).Value);
            }
            timetrig.Properties["IntervalExceptOnDay"].AsInteger = (int)day;
        }

        #endregion

        /// <summary>
        /// Shows the daily panel only when the selected frequency value is "tfDaily". The
        /// every-X-days box is shown only inside a visible daily panel with that radio checked.
        /// </summary>
        protected void rbEveryDay_CheckedChanged(object sender, EventArgs e)
        {
            pnlDailySchedule.Visible = (RadioButtonListFrequency.SelectedValue == "tfDaily");
            pnlEveryXdays.Visible = pnlDailySchedule.Visible && (rbEveryXdays.Checked);
        }



        protected void RadioButtonListFrequency_SelectedIndexChanged(object sender, EventArgs e)
        {
            // If nothing is selected, for example when LoadValues found no match for the stored
            // frequency, panel visibility is left as it is.
            if (RadioButtonListFrequency.SelectedItem == null)
                return;

            // We parse the selected value into TriggerFrequency to show the correct properties.
            var parsedIndex = (TriggerFrequency)Enum.Parse(typeof(TriggerFrequency), RadioButtonListFrequency.SelectedItem.Value);

            // Show the corresponding property panes.
            pnlDatePicker.Visible = parsedIndex == TriggerFrequency.tfOnceOff;
            pnlDailySchedule.Visible = parsedIndex == TriggerFrequency.tfDaily;
            pnlEveryXweeks.Visible = parsedIndex == TriggerFrequency.tfWeekly;
            pnlMonthly.Visible = parsedIndex == TriggerFrequency.tfMonthly;
            PanelInterval.Visible = parsedIndex == TriggerFrequency.tfInterval;

            // Each panel above is visible for exactly one frequency, and the trigger-time row is
            // hidden only for interval schedules.
            RowTriggerTime.Visible = !(parsedIndex == TriggerFrequency.tfInterval); 
            // Called last so the every-X-days box reflects the current radio. It recomputes
            // pnlDailySchedule from the item value string, which agrees with the enum check above.
            rbEveryDay_CheckedChanged(this, System.EventArgs.Empty);
        }
    }
}
