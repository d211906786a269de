/*
 * Project filters used to pick projects out of a ProjectCollection. The comparable filters work in
 * two steps: GetValues builds the choices from the current projects, then IncludeProject tests
 * each project against the chosen ComparableValue. PublicProjectFilter takes no value and only
 * checks visibility. String matching in IncludeProject ignores case throughout, while the
 * duplicate checks in GetValues are case-sensitive.
 */
using System;
using System.Collections.Generic;

namespace SolviRia.FinalBuilderServer.ServerAPI
{
    [Serializable]
    public class SpecificProjectFileFilter : IComparableProjectFilter
    {
        #region IComparableProjectFilter Members

        public string ComparableValue { get; set; }

        /// <summary>
        /// Collects each distinct project file in collection order. List.Contains is
        /// case-sensitive, so paths differing only in case show up as separate choices even though
        /// IncludeProject treats them as one.
        /// </summary>
        public string[] GetValues(SolviRia.FinalBuilderServer.ServerAPI.ProjectCollection projects)
        {
            var results = new List<string>();
            foreach (ProjectDef project in projects)
            {
                if(!results.Contains(project.ProjectFile))
                {
                    results.Add(project.ProjectFile);
                }
            }
            return results.ToArray();
            
        }


        #endregion

        #region IProjectFilter Members

        public bool IncludeProject(ProjectDef Project)
        {
            // A null or empty value switches the filter off, so every project passes.
            if (String.IsNullOrEmpty(ComparableValue))
            {
                return true;
            }
            else
            {
                return String.Compare(Project.ProjectFile, ComparableValue, true) == 0;
            }
        }


        #endregion

        #region IProjectFilter Members


        public string Name
        {
            get { return "Project File is";}
        }

        #endregion
    }

    [Serializable]
    public class ProjectStartedByFilter : IComparableProjectFilter
    {
        #region IComparableProjectFilter Members

        public string ComparableValue { get; set; }

        public string[] GetValues(ProjectCollection projects)
        {
            var items = new List<string>();
            foreach(ProjectDef project in projects)
            {
                // Gathers both the starter of the current build and the starter of the last run,
                // without duplicates. The last-run name is added without an emptiness check, so an
                // empty entry can appear in the list.
                if (!String.IsNullOrEmpty(project.CurrentBuildStartedBy) && !items.Contains(project.CurrentBuildStartedBy))
                {
                    items.Add(project.CurrentBuildStartedBy);
                }
                if (project.Stats != null) 
                {
                    if (!items.Contains(project.Stats.LastRunStartedBy))
                    {
                        items.Add(project.Stats.LastRunStartedBy);   
                    }   
                }
                
            }
            return items.ToArray();

        }


        #endregion

        #region IProjectFilter Members

        public bool IncludeProject(ProjectDef Project)
        {
            // The current starter only counts while the project is running. Otherwise the last
            // run's starter decides, so a project matches if either name equals the value,
            // ignoring case.
            if (Project.IsRunning)
               if (String.Compare(Project.CurrentBuildStartedBy, ComparableValue, true) == 0)
                  return true;
            if (Project.Stats != null)
            {
                if (String.Compare(Project.Stats.LastRunStartedBy, ComparableValue, true) == 0)
                    return true;
            }
            return false;

        }


        #endregion

        #region IProjectFilter Members


        public string Name
        {
            get { return "Started by"; }
        }

        #endregion
    }

    [Serializable]
    public class ProjectGroupFilter : IComparableProjectFilter
    {
        #region IComparableProjectFilter Members

        public string ComparableValue { get; set; }

        public string[] GetValues(ProjectCollection projects)
        {
            // Lists every project's group, private projects included, sorted, with the marker for
            // ungrouped projects placed first.
            var result = projects.GetGroups(true);
            result.Insert(0, "[No Group]");
            return result.ToArray();
        }

        public bool IncludeProject(ProjectDef Project)
        {
            // The marker value matches projects with no group, and also any group literally named
            // "[No Group]" in any case.
            if (String.Equals(ComparableValue, "[No Group]"))
            {
                if (String.IsNullOrEmpty(Project.Group))
                {
                    return true;
                }
                return String.Equals(Project.Group, "[No Group]", StringComparison.InvariantCultureIgnoreCase);
            }
            // Any other value is compared ignoring case. A null value matches only projects whose
            // group is also null, because String.Compare treats null as lower than every string.
            return String.Compare(Project.Group, ComparableValue, true) == 0;
        }


        #endregion

        #region IProjectFilter Members


        public string Name
        {
            get { return "Group is"; }
        }

        #endregion
    }

    [Serializable]
    public class PublicProjectFilter : IProjectFilter
    {
        #region IProjectFilter Members

        /// <summary>
        /// Passes only the projects that anonymous users may view.
        /// </summary>
        public bool IncludeProject(ProjectDef Project)
        {
            return Project.PublicCanView;
        }


        #endregion

        #region IProjectFilter Members


        public String Name
        {
            get { return "Public"; }
        }

        #endregion
    }

}
