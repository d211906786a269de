namespace SolviRia.FinalBuilderServer.Web.TriggerConditionControls
{
    public partial class ucTimeSinceCondition
    {
        protected global::System.Web.UI.WebControls.Label LabelProjects;
        protected global::System.Web.UI.WebControls.TextBox TextBoxTime;
        protected global::System.Web.UI.WebControls.DropDownList DropDownListTimeUnits;
        protected global::System.Web.UI.WebControls.Label LabelFromThe;
        protected global::System.Web.UI.HtmlControls.HtmlInputRadioButton RadioButtonLastRun;
        protected global::System.Web.UI.WebControls.Label LabelLastRun;
        protected global::System.Web.UI.HtmlControls.HtmlInputRadioButton RadioButtonLastTriggered;
        protected global::System.Web.UI.WebControls.Label LabelLastTriggered;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl spanLastTriggered;
        protected global::System.Web.UI.WebControls.DropDownList DropDownListTriggers;
        protected global::System.Web.UI.WebControls.CheckBox CheckBoxDynamicDelay;
    }
}
