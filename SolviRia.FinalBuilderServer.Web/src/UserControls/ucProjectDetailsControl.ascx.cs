/*
 * Fills the project details panel: the project file, the queue status, and counts of active and
 * inactive triggers and conditions. SetValues reads the ProjectDef and asks the build server for
 * the project's next queue item. The suspension child control needs a project name on each
 * request: SetValues sets it from the project, and Page_Load copies it from Session["ProjectName"]
 * when that value exists.
 */
using System;
using SolviRia.FinalBuilderServer.ServerAPI;
using SolviRia.FinalBuilderServer.Build;
using SolviRia.FinalBuilderServer.Engine;
using SolviRia.FinalBuilderServer.Web.Classes;
using SolviRia.FinalBuilderServer.Conditions;

namespace SolviRia.FinalBuilderServer.Web.UserControls
{
    public partial class ucProjectDetailsControl : CommonUserControl
    {
        protected System.Web.UI.WebControls.Label lblProjectFile;
        protected System.Web.UI.WebControls.Label lblTriggers;
        protected System.Web.UI.WebControls.Label LabelConditions;
        protected ucProjectSuspension ProjectSuspensionControl;
        protected System.Web.UI.WebControls.HyperLink HyperLinkQueueStatus;

        protected void Page_Load(object sender, EventArgs e)
        {
            if (Session["ProjectName"] != null)
            {
               ProjectSuspensionControl.ProjectName =  Session["ProjectName"] as string;
            }
        }

        public void SetValues(ProjectDef project)
        {
            // Rooted paths are shortened to 42 characters, with the full path kept in the tooltip;
            // relative paths are shown unchanged.
            if( System.IO.Path.IsPathRooted( project.ProjectFile ) )
            {
                lblProjectFile.Text = ContentFormatters.ShortenPath(project.ProjectFile, 42);
                lblProjectFile.ToolTip = project.ProjectFile;
            }
            else
            {
                lblProjectFile.Text = project.ProjectFile;
            }
            
            //the status control needs to store the projectName in state
            //for the suspension control to function. 
            ProjectSuspensionControl.ProjectName = project.Name;

            
            //if an item is not in the Queue is will not have a start row
            BuildQueueItem queueItem = CommonPage.BuildServer.GetNextBuildQueueItem(project.Name);
            // If the delay has passed, the text says "Waiting to start". Otherwise the start time
            // is the queued date plus the delay: queued at 14:00 with a 15-minute delay shows
            // "Will try to start at 14:15." in the culture's short time format.
            if (queueItem != null)
            {
                var failedCondition = project.GetCondition(queueItem.ConditionId);

                if (queueItem.DelayReached())
                {
                    HyperLinkQueueStatus.Text = "Waiting to start";
                }
                else
                {
                    HyperLinkQueueStatus.Text = String.Format("Will try to start at {0}.", queueItem.QueuedDate.Add(queueItem.Delay).ToShortTimeString());
                }

                // The tooltip is set only when GetCondition returns a condition for the queue
                // item's ConditionId. It names both the user who started the project and that
                // condition.
                if (failedCondition != null)
                {
                    HyperLinkQueueStatus.ToolTip = String.Format("Project was started by '{0}' but did not start because the condition '{1}' was not met. Click to view Build Queue.",
                        queueItem.StartInformation.StartedBy,
                        failedCondition.Name);
                }
            }
            else
            {
                HyperLinkQueueStatus.Text = "Not in Queue";
            }
            
			// Each trigger and each condition is counted by its Active flag alone.
			int activeTriggers = 0, inactiveTriggers = 0;
			foreach( TriggerDef aTrigger in project.Triggers )
            {
                if (aTrigger.Active)
                    activeTriggers++;
                else
                    inactiveTriggers++;
            }

			int activeConditions = 0, inactiveConditions = 0;
            foreach (ConditionDef c in project.Conditions)
            {
                if (c.Active)
                    activeConditions++;
                else
                    inactiveConditions++;
            }

            lblTriggers.Text = GetCountString("trigger", activeTriggers, inactiveTriggers);
            LabelConditions.Text = GetCountString("condition", activeConditions, inactiveConditions);
        }

        /// <summary>
        /// Examples: ("trigger", 2, 1) gives "2 active (1 inactive)", ("trigger", 0, 3) gives "0
        /// active (3 inactive)", and (0, 0) gives "No triggers".
        /// </summary>
        private string GetCountString(string item, int activeCount, int inactiveCount)
        {
            if (activeCount == 0 && inactiveCount == 0)
                return String.Format("No {0}s", item);

		    string countString = string.Format("{0} active", activeCount);
            if (inactiveCount > 0)
                countString += string.Format(" ({0} inactive)", inactiveCount);
            return countString;
        }
    }
}
