/*
 * Lays out a section as group submenus followed by projects that have no group. Update refreshes
 * groups first, then the projects without a group. Each step builds the current list, diffs it
 * with the list kept from the previous call, removes and adds items by key, and then updates every
 * listed item in place.
 */
using System;
using System.Windows.Forms;
using System.Collections.Generic;

using FinalBuilderServer.Notification.Forms.Menu;
using FinalBuilderServer.Notification.Service;

namespace FinalBuilderServer.Notification.Forms.Menu.LayoutManagers
{
    class HierarchicalLayoutManager : LayoutManager
    {
        /// <summary>
        /// Group and groupless-project lists from the previous Update, used as the baseline for the
        /// next diff.
        /// </summary>
        private String[] _groupList;
        String[] _grouplessProjectList;


        internal HierarchicalLayoutManager(ContextMenu menu, ContextMenuManager menuManager)
            : base(menu, menuManager)
        {
        }

        internal override void Update(ServiceProxy service)
        {
            UpdateGroups(service);
            UpdateProjects(service);
        }


        private void UpdateProjects(ServiceProxy service)
        {
            List<String> projectList = new List<String>();
            foreach (ProjectInformation info in service.Projects.Values)
            {
                // A project with a null or empty Group counts as groupless and gets a top-level
                // item.
                if(String.IsNullOrEmpty(info.Group))
                    projectList.Add(info.Name);
            }
            projectList.Sort();

            String[] added, removed;
            if (ArrayUtilities.CompareArrays(projectList.ToArray(), _grouplessProjectList, out added, out removed) == false)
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
                if (_menuManager.Contains(GetProjectKey(project)) && service.Projects.ContainsKey(project))
                {
                    ToolStripMenuItemProject item = _menuManager[GetProjectKey(project)] as ToolStripMenuItemProject;
                    if (item != null)
                        item.Update(service.Projects[project]);
                }
            }
            _grouplessProjectList = projectList.ToArray();
        }

        private void UpdateGroups(ServiceProxy service)
        {
            String[] groupList = service.GetGroups();
            String[] added, removed;

            // Removed groups go first, then added ones get new submenu items.
            if (ArrayUtilities.CompareArrays(groupList, _groupList, out added, out removed) == false)
            {
                foreach (String group in removed)
                {
                    _menuManager.Remove(GetGroupKey(group));
                }
                foreach (String group in added)
                {
                    // Each new group is inserted directly after Section__Top, so groups added in
                    // one pass end up reversed: adding X then Y gives Top, Y, X.
                    ToolStripMenuItemProjectGroup newGroup = new ToolStripMenuItemProjectGroup(_menu, group);
                    // Without Section__Top, the group falls back to the bottom of the section.
                    if (_menuManager.Contains("Section__Top"))
                        _menuManager.InsertAfter(GetGroupKey(group), newGroup, _menuManager["Section__Top"]);
                    else
                        _menuManager.Add(GetGroupKey(group), newGroup);
                }
            }
            foreach (String group in groupList)
            {
                if (_menuManager.Contains(GetGroupKey(group)))
                {
                    ToolStripMenuItemProjectGroup menuGroup = _menuManager[GetGroupKey(group)] as ToolStripMenuItemProjectGroup;
                    if (menuGroup != null)
                        menuGroup.Update(service);
                }
            }

            _groupList = groupList;
        }
    }
}
