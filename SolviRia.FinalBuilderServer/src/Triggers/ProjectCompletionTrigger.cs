/*
 * Fires when another project, identified by ProjectID, finishes a run, optionally filtered by how
 * that run was started and by whether it succeeded. LastProjectFinishTime marks the last finish
 * already seen. On each test, TriggerTest looks the project up in the server engine, and
 * ProjectHasCompleted reports a new completion only when the project's LastRunDate is later than
 * the mark, moving the mark forward. Setting Active resets the mark to the current time.
 */
using System;
using SolviRia.FinalBuilderServer.ServerAPI;
using SolviRia.FinalBuilderServer.Triggers.Output;
using SolviRia.FinalBuilderServer.Triggers;

namespace SolviRia.FinalBuilderServer.Triggers 
{
    [Serializable]
    [DisplayName("Project Completion Trigger")]
    [ControlPath("./TriggerControls/ucProjectCompletionTrigger.ascx")]
    public class ProjectCompletionTrigger : TriggerDef
    {
        public string ProjectID { get; set; }

        public DateTime? LastProjectFinishTime { get; set; }

        public ProjectCompletionType CompletionType { get; set; }

        public StartMode StartMode 
        {
            get;set;
        }

        public override bool Active 
        {
			get
			{
				return base.Active;
			}
			set
			{
				base.Active = value;
				// Moving the mark to now means a run that finished before the trigger was enabled
				// or re-enabled does not fire it.
				LastProjectFinishTime = DateTime.Now;
			}
		}

        protected override string GetAutomaticDescription (ProjectCollection projects) 
        {
            // A missing ID or a project that cannot be found is shown as "[Unknown]"; a completion
            // type outside the three cases gets the generic text.
            string dependentProjectName = "[Unknown]";
            
            ProjectDef dependentProject;
            if (!string.IsNullOrEmpty(this.ProjectID) && projects.TryGetProject(this.ProjectID, out dependentProject))
            {
                dependentProjectName = dependentProject.Name;
            }

            switch (this.CompletionType)
            {
                case ProjectCompletionType.Any:
                    return string.Format("Start project when '{0}' has completed.", dependentProjectName);
                case ProjectCompletionType.Failure:
                    return string.Format("Start project when '{0}' fails to complete successfully.", dependentProjectName);
                case ProjectCompletionType.Success:
                    return string.Format("Start project when '{0}' has completed successfully.", dependentProjectName);
            }

            return string.Format("Start project when '{0}' has completed.", dependentProjectName);

        }

        protected override SolviRia.FinalBuilderServer.Triggers.Output.ITriggerOutput TriggerTest()
        {
            ProjectDef project;
            
            // A missing or unknown project never fires, but a text output is still returned.
            if (!string.IsNullOrEmpty(this.ProjectID) && ServerMain.Instance.Engine.Projects.TryGetProject(this.ProjectID, out project))
            {
                bool succeeded;
                if (this.ProjectHasCompleted(project, out succeeded))
                {
                    // StartMode.Any accepts every run. Otherwise the trigger's mode must match how
                    // the project's current run was started, Trigger or Manual.
                    if (this.StartMode == StartMode.Any ||
                        (project.CurrentStartMode == ProjectRunner.ProjectStartMode.Trigger && this.StartMode == StartMode.Trigger) ||
                        (project.CurrentStartMode == ProjectRunner.ProjectStartMode.Manual && this.StartMode == StartMode.Manual))
                    {
                        switch (this.CompletionType)
                        {
                            case ProjectCompletionType.Any:
                                setTriggered(DateTime.Now);
                                break;
                            case ProjectCompletionType.Failure:
                                if (succeeded == false)
                                {
                                    setTriggered(DateTime.Now);
                                }
                                break;
                            case ProjectCompletionType.Success:
                                if (succeeded)
                                {
                                    setTriggered(DateTime.Now);
                                }
                                break;
                        }
                    }
                }
            }

            return new TextTriggerOutput(this.Name);
        }

        /// <summary>
        /// wasSuccess is true only when LastRunResult has the value true; a null result counts as a
        /// failure. The mark moves forward before TriggerTest checks start mode and outcome, so a
        /// run rejected there is not looked at again. For example, with the mark at T1 and a run
        /// ending at T2 &gt; T1, the method returns true and sets the mark to T2; the next poll
        /// sees the same T2 and returns false.
        /// </summary>
        private bool ProjectHasCompleted(ProjectDef project, out bool wasSuccess)
        {
            wasSuccess = false;
            if (project.LastRunDate != null)
            {
                wasSuccess = project.LastRunResult != null && project.LastRunResult.Value;
                if (LastProjectFinishTime == null || project.LastRunDate.Value > LastProjectFinishTime.Value)
                {
                    LastProjectFinishTime = project.LastRunDate.Value;
                    return true;
                }
            }
            return false;
        }
    }
}
