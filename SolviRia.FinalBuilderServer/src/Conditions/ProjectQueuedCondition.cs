/*
 * Checks whether the build queue already holds an earlier entry for the same project as the item
 * under test. GenerateDescription returns fixed text that does not depend on its arguments.
 */
using System;
using SolviRia.FinalBuilderServer.ServerAPI;
using SolviRia.FinalBuilderServer.Engine;

namespace SolviRia.FinalBuilderServer.Conditions
{
    [Serializable]
    [DisplayName("Project Waiting to be Started")]
    [ControlPath("~/TriggerConditionControls/ucProjectQueuedCondition.ascx")]
    public class ProjectQueuedCondition : ConditionDef
    {
        public ProjectQueuedCondition()
        {

        }

        public override bool Test(SolviRia.FinalBuilderServer.ServerAPI.ProjectDef triggeredProject, SolviRia.FinalBuilderServer.ServerAPI.ProjectCollection projects, BuildQueueItem currentItem, BuildQueueItem[] queuedProjects)
        {
            // With no current item there is nothing to compare, so the result is false.
            if (currentItem != null)
            {
                foreach (var item in queuedProjects)
                {
                    // The reference check skips the current item itself. Project ids match
                    // ignoring case, so "ProjA" and "proja" count as the same project.
                    if (!ReferenceEquals(item, currentItem) && String.Equals(item.ProjectId, currentItem.ProjectId, StringComparison.InvariantCultureIgnoreCase))
                    {
                        // The date must be strictly earlier: with entries queued at 10:00 and
                        // 10:05, only the 10:05 one tests true, and equal times test false.
                        if (item.QueuedDate < currentItem.QueuedDate)
                            return true;
                    }
                }
            }
            return false;
        }

        public override string GenerateDescription(SolviRia.FinalBuilderServer.ServerAPI.ProjectDef currentProject, SolviRia.FinalBuilderServer.ServerAPI.ProjectCollection projects)
        {
            return "Do not start if the project is already waiting to be started.";
        }

    }
}
