namespace SolviRia.FinalBuilderServer.Web.UserControls
{
    public partial class ucTimeTrigger
    {
        protected global::System.Web.UI.WebControls.RadioButtonList RadioButtonListFrequency;
        protected global::System.Web.UI.HtmlControls.HtmlTableRow RowTriggerTime;
        protected global::System.Web.UI.WebControls.DropDownList cbHour;
        protected global::System.Web.UI.WebControls.DropDownList cbMinute;
        protected global::System.Web.UI.WebControls.Panel pnlDatePicker;
        protected global::System.Web.UI.WebControls.HiddenField HiddenFieldOnceOffDate;
        protected global::System.Web.UI.WebControls.Panel pnlDailySchedule;
        protected global::System.Web.UI.WebControls.RadioButton rbEveryDay;
        protected global::System.Web.UI.WebControls.RadioButton rbWeekdays;
        protected global::System.Web.UI.WebControls.RadioButton rbEveryXdays;
        protected global::System.Web.UI.WebControls.Panel pnlEveryXdays;
        protected global::System.Web.UI.WebControls.TextBox txtEveryXdays;
        protected global::System.Web.UI.WebControls.RequiredFieldValidator RequiredFieldValidator2;
        protected global::System.Web.UI.WebControls.RangeValidator RangeValidator1;
        protected global::System.Web.UI.WebControls.Panel pnlEveryXweeks;
        protected global::System.Web.UI.WebControls.TextBox txtEveryXweeks;
        protected global::System.Web.UI.WebControls.RequiredFieldValidator RequiredFieldValidator1;
        protected global::System.Web.UI.WebControls.RangeValidator RangeValidator2;
        protected global::System.Web.UI.WebControls.CheckBox chkSunday;
        protected global::System.Web.UI.WebControls.CheckBox chkMonday;
        protected global::System.Web.UI.WebControls.CheckBox chkTuesday;
        protected global::System.Web.UI.WebControls.CheckBox chkWednesday;
        protected global::System.Web.UI.WebControls.CheckBox chkThursday;
        protected global::System.Web.UI.WebControls.CheckBox chkFriday;
        protected global::System.Web.UI.WebControls.CheckBox chkSaturday;
        protected global::System.Web.UI.WebControls.Panel pnlMonthly;
        protected global::System.Web.UI.WebControls.RadioButton rbDayOfMonth;
        protected global::System.Web.UI.WebControls.DropDownList cbDayOfMonth;
        protected global::System.Web.UI.WebControls.RadioButton rbMonthDayOf;
        protected global::System.Web.UI.WebControls.DropDownList cbWeekNumber;
        protected global::System.Web.UI.WebControls.DropDownList cbMonthWeekDayOf;
        protected global::System.Web.UI.WebControls.Panel PanelInterval;
        protected global::System.Web.UI.WebControls.TextBox TextBoxIntervalValue;
        protected global::System.Web.UI.WebControls.DropDownList DropDownListInterval;
        protected global::System.Web.UI.WebControls.RangeValidator RangeValidatorInterval;
        protected global::System.Web.UI.WebControls.RequiredFieldValidator RequiredFieldValidatorInterval;
        protected global::System.Web.UI.WebControls.DropDownList DropDownListTimeBetweenStart;
        protected global::System.Web.UI.WebControls.DropDownList DropDownListTimeBetweenEnd;
        protected global::System.Web.UI.WebControls.CheckBoxList CheckBoxListDays;
    }
}
