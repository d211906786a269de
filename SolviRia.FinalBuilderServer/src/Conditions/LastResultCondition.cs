/*
 * Condition that holds when one named project's last run result matches RequiredResult. The
 * project is looked up by ProjectId in the project collection, and GenerateDescription phrases the
 * same check as text.
 */
using System;
using SolviRia.FinalBuilderServer.Conditions;
using SolviRia.FinalBuilderServer.Engine;
using SolviRia.FinalBuilderServer.ServerAPI;

namespace SolviRia.FinalBuilderServer.Conditions
{
    [Serializable, ControlPath("~/TriggerConditionControls/ucLastResultCondition.ascx"), DisplayName("Project's Last Run Result")]
    public class LastResultCondition : ConditionDef
    {
        public string ProjectId { get; set; }
        public bool RequiredResult { get; set; }

        public override bool Test(ProjectDef triggeredProject, ProjectCollection projects, BuildQueueItem currentItem, BuildQueueItem[] queuedProjects)
        {
            ProjectDef def;
            // An empty ProjectId, or an id not in the collection, makes the condition false.
            if (!String.IsNullOrEmpty(this.ProjectId) && projects.TryGetProject(this.ProjectId, out def))
            {
                if (this.RequiredResult)
                {
                    if (def.LastRunResult != null && def.LastRunResult.Value)
                        return true;
                }
                else
                {
                    // With RequiredResult false, a project with no recorded result (null) counts
                    // the same as one whose last run failed.
                    if (def.LastRunResult == null
                        || !def.LastRunResult.Value)
                        return true;
                }
            }
            return false;
        }

        public override string GenerateDescription(ProjectDef currentProject, ProjectCollection projects)
        {
            ProjectDef def;
            if (projects.TryGetProject(this.ProjectId, out def))
                return String.Format("Do not start when {0}'s last build result was {1}.",
                    def.Name,
                    this.RequiredResult ? "successful" : "a failure");
            // When the project can't be found, the description is an empty string.
            return String.Empty;
        }
    }
}
