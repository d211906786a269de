/*
 * Lays out a section for a server set to the Filtered layout: an all-projects item right after
 * Section__Top, then one item for each project that at least one of the server's filters matches.
 * Each Update recomputes the matched list and diffs it with ArrayUtilities.CompareArrays against
 * the previous list. It then removes and adds items by key and refreshes every listed project's
 * item with its current information.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

using FinalBuilderServer.Notification.Properties;
using FinalBuilderServer.Notification.Service;
using FinalBuilderServer.Notification.Configuration;
using FinalBuilderServer.Notification.Forms.Menu;


namespace FinalBuilderServer.Notification.Forms.Menu.LayoutManagers
{
    class FilteredLayoutManager : LayoutManager
    {
        private ServerDescription _description;

        /// <summary>
        /// Created once, on the first Update after Section__Top exists.
        /// </summary>
        ToolStripMenuItemAllProjects _allProjectsMenuItem;
        private String[] _filteredProjectList;


        internal FilteredLayoutManager(ContextMenu menu, ContextMenuManager menuManager, ServerDescription description)  : base(menu, menuManager)
        {
            _description = description;
        }

        internal override void Update(ServiceProxy service)
        {
            // Relies on ContextMenuSection adding Section__Top before it calls Update.
            if (_allProjectsMenuItem == null && _menuManager.Contains("Section__Top"))
            {
                _allProjectsMenuItem = new ToolStripMenuItemAllProjects(_menu);
                _menuManager.InsertAfter("Pseudo_All_Projects", _allProjectsMenuItem, _menuManager.Find("Section__Top"));
            }
            _allProjectsMenuItem.Update(service);

            UpdateFilterProjects(service);
        }

        private void UpdateFilterProjects(ServiceProxy service)
        {
            String[] projectList = GetFilteredProjects(service);
            String[] added, removed;
            // Items for dropped projects go before new ones are added; new items land at the
            // section bottom, so adding B to an existing A, C shows A, C, B.
            if (ArrayUtilities.CompareArrays(projectList, _filteredProjectList, out added, out removed) == false)
            {
                foreach (String project in removed)
                {
                    _menuManager.Remove(GetProjectKey(project));
                }
                foreach (String project in added)
                {
                    _menuManager.Add(GetProjectKey(project), new ToolStripMenuItemProject(_menu, service, project));
                }
            }

            foreach (String project in projectList)
            {
                // Both conditions must hold: the item exists and service.Projects has an entry
                // under that name.
                if (_menuManager.Contains(GetProjectKey(project)) && service.Projects.ContainsKey(project))
                {
                    ToolStripMenuItemProject item = _menuManager[GetProjectKey(project)] as ToolStripMenuItemProject;
                    if (item != null)
                        item.Update(service.Projects[project]);
                }
            }
            // Kept as the baseline for the next diff.
            _filteredProjectList = projectList;
        }

        /// <summary>
        /// A project matched by several filters is listed once. The list is sorted; each Add goes
        /// in below the earlier ones, so A, B, C show in that order.
        /// </summary>
        private String[] GetFilteredProjects(ServiceProxy service)
        {
            List<String> projects = new List<String>();
            // Filters are tried in order, and a project already listed is not matched again.
            foreach (ProjectFilter filter in _description.Filters)
            {
                foreach (ProjectInformation info in service.Projects.Values)
                {
                    if (projects.Contains(info.Name) == false)
                    {
                        if (filter.Matches(info))
                        {
                            projects.Add(info.Name);
                        }
                    }
                }
            }
            projects.Sort();

            return projects.ToArray();
        }
    }
}
