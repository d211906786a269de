/*
 * Lists every project of the service as a flat, sorted set of items. Each Update copies and sorts
 * the project keys, diffs them against the previous list to remove and add items, and then updates
 * each item from service.Projects.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

using FinalBuilderServer.Notification.Service;
using FinalBuilderServer.Notification.Forms.Menu;
using FinalBuilderServer.Notification.Properties;

namespace FinalBuilderServer.Notification.Forms.Menu.LayoutManagers
{
    class NormalLayoutManager : LayoutManager
    {
        private String[] _projectList;

        internal NormalLayoutManager(ContextMenu menu, ContextMenuManager menuManager) : base(menu, menuManager)
        {
        }

        internal override void Update(ServiceProxy service)
        {
            String[] projectList = new string[service.Projects.Keys.Count];
            service.Projects.Keys.CopyTo(projectList, 0);
            // Sorting gives a stable order to add in, but new items still go to the section
            // bottom: adding B to an existing A, C shows A, C, B.
            Array.Sort(projectList);

            String[] added, removed;
            if (ArrayUtilities.CompareArrays(projectList, _projectList, out added, out removed) == false)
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
            // Kept as the baseline for the next diff.
            _projectList = projectList;
        }
    }
}
