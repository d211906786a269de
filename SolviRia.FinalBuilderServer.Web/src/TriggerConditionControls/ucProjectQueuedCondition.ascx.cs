/*
 * Editor for a trigger condition that has no settings to show: every interface method is empty, so
 * loading and saving leave the condition untouched.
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
    /// <summary>
    /// ViewStateModeById loads view state by control ID rather than by position in the control
    /// tree, which keeps state matched when controls are added dynamically.
    /// </summary>
    [ViewStateModeById]
    public class ucProjectQueuedCondition : CommonUserControl, ITriggerConditionUserControl, IUpdatableUserEditControl<ConditionDef>
    {
        protected void Page_Load(object sender, EventArgs e)
        {

        }

        public void InitialiseControls()
        {

        }

        public void LoadValues(ConditionDef condition)
        {
            
        }

        public void SaveValues(ConditionDef condition)
        {

        }
    }
}
