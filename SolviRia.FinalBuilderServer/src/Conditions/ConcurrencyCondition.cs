/*
 * Condition that holds while selected projects are running. It keeps a list of project ids, where
 * the entry "*" stands for every project, and Test returns true as soon as one matching project
 * has IsRunning set. GenerateDescription renders the same list as text using the projects' names.
 * Clone gives the copy its own list, so editing one condition's projects leaves the other
 * untouched.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using SolviRia.FinalBuilderServer.Conditions;
using SolviRia.FinalBuilderServer.Engine;
using SolviRia.FinalBuilderServer.ServerAPI;


namespace SolviRia.FinalBuilderServer.Conditions
{
    [Serializable, DisplayName("If Project is Running"), ControlPath("~/TriggerConditionControls/ucConcurrencyCondition.ascx")]
    public class ConcurrencyCondition : ConditionDef
    {
        /// <summary>
        /// Project ids to watch. The list is created empty in the constructor and exposed only
        /// through the read-only Projects property, so callers edit it in place rather than replace
        /// it.
        /// </summary>
        private List<string> _Projects;

        public ConcurrencyCondition()
            : base()
        {
            this._Projects = new List<string>();
        }

        public List<string> Projects
        {
            get { return _Projects; }
        }

        public override bool Test(ProjectDef triggeredProject, ProjectCollection projects, BuildQueueItem currentItem, BuildQueueItem[] queuedProjects)
        {
            // A "*" entry anywhere in the list overrides the other ids and checks every project in
            // the collection.
            if (this._Projects.Contains("*"))
            {
                foreach (ProjectDef def in projects)
                {
                    if (def.IsRunning)                        
                        return true;
                }
            }
            else
            {
                // Ids missing from the collection are skipped, so an empty list, or one holding
                // only unknown ids, yields false.
                foreach (string id in this._Projects)
                {
                    ProjectDef def;
                    if (projects.TryGetProject(id, out def))
                    {
                        if (def.IsRunning)
                            return true;
                    }
                }
            }
            return false;
        }

        #region ConditionDef Members

        public override string GenerateDescription(ProjectDef currentProject, ProjectCollection projects)
        {
            if (this._Projects.Contains("*"))
                return "Do not start if any projects are running.";
            System.Text.StringBuilder sb = new System.Text.StringBuilder();
            sb.Append("Do not start if the following projects are running: ");
            ProjectDef triggeredProject;
            // For ids "a" and "b" found as projects named Alpha and Beta, the loop appends "Alpha"
            // then ", Beta", giving "...running: Alpha, Beta".
            for (int i = 0; i < this._Projects.Count; i++)
            {
                if (projects.TryGetProject(this._Projects[i], out triggeredProject))
                {
                    sb.AppendFormat("{1}{0}",
                        triggeredProject.Name,
                        i == 0 ? String.Empty : ", ");
                }
            }
            return sb.ToString();
        }

        #endregion

        public override object Clone()
        {
            ConcurrencyCondition c = (ConcurrencyCondition)base.Clone();
            // base.Clone copies fields memberwise, so without this new list the clone and the
            // original would share one Projects list.
            c._Projects = new List<string>();
            foreach (string project in this.Projects)
            {
                c.Projects.Add(project);
            }
            return c;
        }
    }
}
