namespace SolviRia.FinalBuilderServer.Web.TriggerConditionControls
{
    public partial class ucTimeCondition
    {
        protected global::System.Web.UI.WebControls.Label LabelProjects;
        protected global::System.Web.UI.WebControls.DropDownList DropDownListTimeBegin;
        protected global::System.Web.UI.WebControls.DropDownList DropDownListTimeEnd;
        protected global::System.Web.UI.WebControls.CheckBox CheckBoxDynamicDelay;
    }
}
