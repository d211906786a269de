/*
 * On each timer tick, binds the repeater to the build log rows still running for ProjectName.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using SolviRia.FinalBuilderServer.ServerAPI;
using SolviRia.FinalBuilderServer.Web.Classes;

namespace SolviRia.FinalBuilderServer.Web.UserControls
{
    public class ucRunningActions : CommonUserControl
    {
        protected UpdatePanel UpdatePanelRunningActions;
        protected Repeater RepeaterActions;
        protected System.Web.UI.Timer TimerRunningActions;

        public string ProjectName { get; set; }

        protected void TimerRunningActions_Tick(object sender, EventArgs e)
        {
            // Skips the server call while the control is hidden or has no project name.
            if(this.Visible && !string.IsNullOrEmpty(ProjectName) )
            {
                BuildLogRowDef[] rows = CommonPage.BuildServer.GetBuildLogRunningRows(ProjectName);
                RepeaterActions.DataSource = rows;
                RepeaterActions.DataBind();
            }
        }

    }
}
