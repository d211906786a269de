/*
 * Orders and groups ProjectDef sequences for display. A sort keyword picks one ordering, and a
 * GroupKey splits the projects into a dictionary keyed by group label. Both methods return the
 * input unchanged when no known ordering or grouping applies, so callers can pass any value
 * through.
 */
namespace SolviRia.FinalBuilderServer.Web.Classes
{
  using System;
  using System.Collections.Generic;
  using System.Linq;
  using SolviRia.FinalBuilderServer.ServerAPI;

  public static class ProjectDisplay
  {
    public enum GroupKey
    {
      None,
      GroupName,
      ProjectFile,
      Status
    }

    public static IEnumerable<ProjectDef> SortUsing(string name, IEnumerable<ProjectDef> projects)
    {
      if (string.IsNullOrEmpty(name))
      {
        return projects;
      }

      // The keyword is lowercased, so "Last_Run_Desc" also matches; an unknown keyword falls
      // through to the unsorted input below.
      switch (name.ToLower())
      {
        case "name":
          return projects.OrderBy(x => x.Name);

        case "project_file":
          return projects.OrderBy(x => x.ProjectFile);

        case "status":
          return projects.OrderBy(x => x.Status);

        case "last_run":
          return projects.OrderBy(x => x.LastRunDate);

        case "last_run_desc":
          return projects.OrderByDescending(x => x.LastRunDate);
      }

      return projects;
    }

    public static IDictionary<string, IEnumerable<ProjectDef>> GroupByUsing(GroupKey key, IEnumerable<ProjectDef> projects)
    {
      // Count() walks the whole sequence; an empty input gives an empty dictionary rather than the
      // single "" bucket of the default case.
      if (projects.Count() == 0)
      {
        return new Dictionary<string, IEnumerable<ProjectDef>>();
      }

      switch (key)
      {
        case GroupKey.GroupName:
          // Null or empty groups are gathered under "No Group"; the lookup compares
          // case-insensitively, so "Release" and "release" land in one bucket.
          return projects
            .ToLookup(p => string.IsNullOrEmpty(p.Group) ? "No Group" : p.Group, p => p, StringComparer.CurrentCultureIgnoreCase)
            .ToDictionary(x => string.IsNullOrEmpty(x.Key) ? "No Group" : x.Key, x => x.AsEnumerable());

        case GroupKey.ProjectFile:
          return projects
            .ToLookup(p => p.ProjectFile, p => p, StringComparer.CurrentCultureIgnoreCase)
            .ToDictionary(x => x.Key, x => x.AsEnumerable());

        // Keys are the text that ContentFormatters.ConvertEnum gives for each status, compared
        // with the default comparer.
        case GroupKey.Status:
          return projects
            .ToLookup(p => ContentFormatters.ConvertEnum<ProjectStatus>(p.Status), p => p)
            .ToDictionary(x => x.Key, x => x.AsEnumerable());

        // None, or any other value, puts every project in one bucket keyed by the empty string.
        default:
          return new Dictionary<string, IEnumerable<ProjectDef>>()
          {
            { "", projects }
          };
      }
    }
  }
}
