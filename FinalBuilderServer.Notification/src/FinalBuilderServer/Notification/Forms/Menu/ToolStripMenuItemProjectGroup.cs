/*
 * Submenu for one project group, holding an item for each project whose Group equals this group's
 * name. Each Update sets the caption once, then collects and sorts the matching project names from
 * the service. It diffs them against the previous list to add or remove child items, and finally
 * refreshes each remaining child with its project's details.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using FinalBuilderServer.Notification.Service;

namespace FinalBuilderServer.Notification.Forms.Menu
{
	internal class ToolStripMenuItemProjectGroup : ToolStripMenuItem
	{
		private ContextMenu _menu;
		private string _group;
		private bool _isCreated;
		private string[] _projectList;
		/// <summary>
		/// Keyed by the bare project name, unlike the prefixed keys used by the All Projects menu.
		/// </summary>
		private Dictionary<string, ToolStripMenuItemProject> _projects;

		internal ToolStripMenuItemProjectGroup(ContextMenu menu, string group)
		{
			_menu = menu;
			_group = group;
			
			_projects = new Dictionary<string, ToolStripMenuItemProject>();
		}

		internal void Update(ServiceProxy service)
		{
			if (!_isCreated)
			{
				Text = _group;
				_isCreated = true;
			}

			//Update the projects
			List<string> groupedProjects = new List<string>();
			foreach (ProjectInformation projectInfo in service.Projects.Values)
			{
				// Exact, case-sensitive comparison, so "QA" and "qa" form separate groups.
				if (String.Equals(projectInfo.Group, _group))
					groupedProjects.Add(projectInfo.Name);
			}
			groupedProjects.Sort();

			string[] addedProjects;
			string[] removedProjects;
			if (!ArrayUtilities.CompareArrays(groupedProjects.ToArray(), _projectList, out addedProjects, out removedProjects))
			{
				//remove
				foreach (string removedProject in removedProjects)
				{
					if (_projects.ContainsKey(removedProject))
					{
						ToolStripItem removedItem = _projects[removedProject];
						DropDownItems.Remove(removedItem);
						_projects.Remove(removedProject);
					}
				}

				//add
				foreach (string addedProject in addedProjects)
				{
					if (!_projects.ContainsKey(addedProject))
					{
						ToolStripMenuItemProject childItem =
							new ToolStripMenuItemProject(_menu, service, addedProject);
						// Appended, so a project that joins later appears after the existing ones
						// rather than in sorted order.
						DropDownItems.Add(childItem);

						_projects.Add(addedProject, childItem);
					}
				}
			}
			
			foreach (string project in groupedProjects)
			{
				if (_projects.ContainsKey(project) && service.Projects.ContainsKey(project))
				{
					ToolStripMenuItemProject projectItem = _projects[project];
					if (projectItem != null)
						projectItem.Update(service.Projects[project]);
				}
			}

			_projectList = groupedProjects.ToArray();
		}
	}
}
