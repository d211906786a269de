using System;
using System.Collections.ObjectModel;

namespace SolviRia.FinalBuilderServer.ServerAPI
{
    /// <summary>
    /// Statistics returned by the logging service, keyed by project ID (case-insensitive).
    /// </summary>
    [Serializable]
    public class ProjectStatsCollection : KeyedCollection<string, ProjectStatsDef>
    {
        public ProjectStatsCollection()
            : base(StringComparer.OrdinalIgnoreCase)
        {
        }

        protected override string GetKeyForItem(ProjectStatsDef item)
        {
            return item.ProjectID;
        }
    }
}
