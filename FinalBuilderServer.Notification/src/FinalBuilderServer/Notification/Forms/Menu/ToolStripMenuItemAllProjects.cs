/*
 * Builds the "All Projects" submenu from the service's state, with group submenus at the top and
 * projects that have no group below them. Each Update call first syncs the group items and then
 * the ungrouped project items. For each kind it fetches a fresh name list, diffs it against the
 * list kept from the previous call, and adds or removes only the items that changed. Items are
 * kept in two dictionaries keyed by prefixed names, so existing items and their status survive
 * between refreshes. Every item that remains is then told to refresh itself.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using FinalBuilderServer.Notification.Service;
using FinalBuilderServer.Notification.Command;

namespace FinalBuilderServer.Notification.Forms.Menu
{
	internal class ToolStripMenuItemAllProjects : ToolStripMenuItem
	{
		/// <summary>
		/// Passed on to each child item this menu creates.
		/// </summary>
		private ContextMenu _menu;
		private Dictionary<string, ToolStripMenuItemProjectGroup> _groupMenuItems;
		private Dictionary<string, ToolStripMenuItemProject> _projectMenuItems;

		/// <summary>
		/// Names seen on the previous Update, and null until the first call; new lists are compared
		/// against these to find what was added or removed.
		/// </summary>
		private string[] _groupList;
		private string[] _projectList;

		internal ToolStripMenuItemAllProjects(ContextMenu menu)
		{
			_menu = menu;
			_groupMenuItems = new Dictionary<string, ToolStripMenuItemProjectGroup>();
			_projectMenuItems = new Dictionary<string, ToolStripMenuItemProject>();

			Text = "All Projects";
		}

		internal void Update(ServiceProxy service)
		{
			UpdateGroups(service);
			UpdateUngroupedProjects(service);
		}

		private void UpdateUngroupedProjects(ServiceProxy service)
		{
			string[] newProjectList = GetUngroupedProjects(service);
			string[] addedProjects;
			string[] removedProjects;

			if (!ArrayUtilities.CompareArrays(newProjectList, _projectList, out addedProjects, out removedProjects))
			{
				foreach (string removedProject in removedProjects)
				{
					string projectKey = GetProjectKey(removedProject);
					if (_projectMenuItems.ContainsKey(projectKey))
					{
						ToolStripItem removedItem = _projectMenuItems[projectKey];
						DropDownItems.Remove(removedItem);
						_projectMenuItems.Remove(projectKey);
					}
				}

				foreach (string addedProject in addedProjects)
				{
					string projectKey = GetProjectKey(addedProject);
					if (!_projectMenuItems.ContainsKey(projectKey))
					{
						ToolStripMenuItemProject newProjectItem = new ToolStripMenuItemProject(_menu, service, addedProject);
						DropDownItems.Add(newProjectItem);

						_projectMenuItems.Add(projectKey, newProjectItem);
					}
				}
			}

			foreach (string project in newProjectList)
			{
				string projectKey = GetProjectKey(project);
				// The name list comes from GetProjects while the details come from the Projects
				// dictionary, so a name missing from the dictionary is skipped instead of
				// throwing.
				if (_projectMenuItems.ContainsKey(projectKey) && service.Projects.ContainsKey(project))
				{
					_projectMenuItems[projectKey].Update(service.Projects[project]);
				}
			}

			_projectList = newProjectList;
		}

		private void UpdateGroups(ServiceProxy service)
		{
			string[] newGroupList = service.GetGroups();

			//Find out what's changed
			string[] addedGroups;
			string[] removedGroups;
			if (!ArrayUtilities.CompareArrays(newGroupList, _groupList, out addedGroups, out removedGroups))
			{
				//remove
				foreach (string removedGroup in removedGroups)
				{
					string groupKey = GetGroupKey(removedGroup);
					if (_groupMenuItems.ContainsKey(groupKey))
					{
						ToolStripItem removedItem = _groupMenuItems[groupKey];
						DropDownItems.Remove(removedItem);
						_groupMenuItems.Remove(groupKey);
					}
				}

				//add
				foreach (string addedGroup in addedGroups)
				{
					string groupKey = GetGroupKey(addedGroup);
					if (!_groupMenuItems.ContainsKey(groupKey))
					{
						ToolStripMenuItemProjectGroup childItem =
							new ToolStripMenuItemProjectGroup(_menu, addedGroup);
						// Inserted at index 0 so groups sit above the ungrouped projects, which
						// are appended. Groups added in the same pass therefore end up in reverse
						// of the order in which they are listed.
						DropDownItems.Insert(0, childItem);

						_groupMenuItems.Add(groupKey, childItem);
					}
				}
			}

			//Update the projects in the groups
			foreach (string group in newGroupList)
			{
				string groupKey = GetGroupKey(group);
				if (_groupMenuItems.ContainsKey(groupKey))
				{
					_groupMenuItems[groupKey].Update(service);
				}
			}

			_groupList = newGroupList;
		}

		private string[] GetUngroupedProjects(ServiceProxy service)
		{
			List<string> ungroupedProjects = new List<string>();

			foreach (ProjectInformation projectInfo in service.GetProjects())
			{
				if (String.IsNullOrEmpty(projectInfo.Group))
					ungroupedProjects.Add(projectInfo.Name);
			}

			// Sorted by name. New items are still appended, so a project that shows up in a later
			// refresh lands after the existing ones rather than in its sorted place.
			ungroupedProjects.Sort();

			return ungroupedProjects.ToArray();
		}

		private string GetGroupKey(string group)
		{
			return String.Format("Group__{0}", group);
		}

		/// <summary>
		/// For example, "Nightly" becomes "Project__Nightly".
		/// </summary>
		private string GetProjectKey(string project)
		{
			return String.Format("Project__{0}", project);
		}
	}
}
