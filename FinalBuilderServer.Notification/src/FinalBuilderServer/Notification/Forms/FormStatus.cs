/*
 * Shows build projects from one or more services in a grouped, sortable list with a right-click
 * menu of project actions. Each call to Handle_ServiceChanged merges one service's current
 * projects into the rows, keyed by service URL and project name. Each row's ListViewItem keeps its
 * ProjectItem in Tag, and grouping, sorting and the menu handlers read it back from there. After
 * every merge or grouping change, UpdateGroups rebuilds the groups with the selector saved in
 * settings. Rows whose project is running get an animated icon from a timer, and a user close only
 * hides the window.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using FinalBuilderServer.Notification.Command;
using FinalBuilderServer.Notification.Service;
using SolviRia.FinalBuilderServer.Notification.Properties;

namespace FinalBuilderServer.Notification.Forms
{
    public class FormStatus : Form
    {
        /// <summary>
        /// Maps a project to the text used both as its group key and as its group header.
        /// </summary>
        private delegate string GroupBySelector(ProjectItem item);

        public FormStatus()
        {
            // Keys 0, 1 and 2 match the Tag strings "0", "1" and "2" on the Group By menu entries
            // for Server, Project Group and Project Status, which are converted to int when
            // clicked.
            _groupSelectors = new Dictionary<int, GroupBySelector>();
            _groupSelectors.Add(0, p => p.ServerUrl);
            // A null group becomes an empty string because UpdateGroups uses this value as a
            // Dictionary key, which can't be null.
            _groupSelectors.Add(1, p => p.Project.Group ?? string.Empty);
            // Status groups use the same spaced text as the status column, so NeverRun is grouped
            // under "Never Run".
            _groupSelectors.Add(2, p => ConvertFromPascalCase(p.Project.Status.ToString("g")));

            // The list starts sorted ascending by column 1, the project name.
            _listSorter = new IndexBasedColumnSorter();
            _listSorter.Column = 1;
            _listSorter.Direction = SortOrder.Ascending;

            // An unknown saved value is kept, and UpdateGroups then returns early without grouping
            // anything.
            _group = Settings.Default.CurrentGrouping;

            InitializeComponent();
 
            // Assigned after InitializeComponent because listViewProjects is created there.
            listViewProjects.ListViewItemSorter = _listSorter;

            // ServicePolling may be null at this point, and then the refresh request is skipped.
            if (Program.ServicePolling != null)
            {
                Program.ServicePolling.UpdateAll();
            }

            // Any settings change drops every row and the per-service cache, so the next change
            // event for each service takes the first-seen branch and builds its rows again.
            Settings.Default.Changed += delegate
            {
                _items.Clear();
                listViewProjects.Items.Clear();
            };
        }

        /// <summary>
        /// A user close is cancelled and the window hidden, so the rows and state survive for the
        /// next show; other close reasons go through.
        /// </summary>
        protected override void OnFormClosing(FormClosingEventArgs e)
        {
            if (e.CloseReason == CloseReason.UserClosing)
            {
                e.Cancel = true;
                Hide();
            }

            base.OnFormClosing(e);
        }


        #region Event handlers

        /// <summary>
        /// BeginUpdate and EndUpdate hold back repainting while rows are added, removed and
        /// regrouped in one pass.
        /// </summary>
        internal void Handle_ServiceChanged(object sender, ServiceChangedEventArgs args)
        {
            listViewProjects.BeginUpdate();

            // For a known service, existing rows are matched by project name and updated, rows for
            // vanished projects are removed, and new projects get new rows.
            if (_items.ContainsKey(args.Service.ServiceUrl))
            {
                var projectItems = _items[args.Service.ServiceUrl];
                var itemsToRemove = new List<ProjectItem>();

                foreach (var item in projectItems)
                {
                    if (args.Service.Projects.ContainsKey(item.Project.Name))
                    {
                        item.Project = args.Service.Projects[item.Project.Name];
                        UpdateListViewItem(item);
                    }
                    else
                    {
                        // Removals are collected and applied after the loop, because removing from
                        // projectItems while enumerating it would throw.
                        itemsToRemove.Add(item);
                    }
                }

                foreach (var item in itemsToRemove)
                {
                    listViewProjects.Items.Remove(item.ListViewItem);
                    projectItems.Remove(item);
                }

                foreach (var project in args.Service.Projects)
                {
                    // Linear search by name over this service's rows; a project with no match gets
                    // a fresh row.
                    if (!_items[args.Service.ServiceUrl].Exists(
                        item => string.Equals(item.Project.Name, project.Value.Name)))
                    {
                        var projectItem = CreateProjectItem(args.Service, project.Value);

                        UpdateListViewItem(projectItem);

                        listViewProjects.Items.Add(projectItem.ListViewItem);
                        _items[args.Service.ServiceUrl].Add(projectItem);
                    }
                }
            }
            else
            {
                // First event from this service: every project gets a new row, and the list is
                // stored under the service URL.
                var projectItems = new List<ProjectItem>();

                foreach (var project in args.Service.Projects)
                {
                    var projectItem = CreateProjectItem(args.Service, project.Value);

                    UpdateListViewItem(projectItem);

                    listViewProjects.Items.Add(projectItem.ListViewItem);

                    projectItems.Add(projectItem);
                }

                _items.Add(args.Service.ServiceUrl, projectItems);
            }

            // Regrouping on every event also re-sorts the list and places new rows into their
            // groups.
            UpdateGroups();

            listViewProjects.EndUpdate();
        }

        #endregion

        private ProjectItem CreateProjectItem(ServiceProxy service, ProjectInformation project)
        {
            // Five subitems, one more than the four column headers, so that indexes 0 to 4 used by
            // UpdateListViewItem exist. Index 4 holds the project group.
            var listViewItem = new ListViewItem(new string[] { string.Empty, string.Empty, string.Empty, string.Empty, string.Empty });
            return new ProjectItem(service, project, listViewItem);
        }

        private void UpdateStatusImage(ListViewItem listViewItem, ProjectInformation project)
        {
            // A running row's image is set by the animation timer, not here. The row is added to
            // _runningItems only once, and the timer is started.
            if (project.Status == ProjectStatus.Running)
            {
                if (!_runningItems.Contains(listViewItem))
                {
                    _runningItems.Add(listViewItem);
                    timerAnimation.Start();
                }
                return;
            }

            // The row leaves the animation set as soon as its status is no longer Running. Remove
            // does nothing if it was never there.
            _runningItems.Remove(listViewItem);

            // The enum name is the image key, matching the keys in imageListStatus. A queued
            // Success gives "SuccessQueued". Only Success and Failure get the suffix because only
            // those two queued keys exist.
            var imageKey = Enum.GetName(typeof(ProjectStatus), project.Status);

            if (project.IsQueued)
            {
                if (project.Status == ProjectStatus.Failure || project.Status == ProjectStatus.Success)
                {
                    imageKey += "Queued";
                }
            }

            listViewItem.ImageKey = imageKey;
        }

        private void UpdateListViewItem(ProjectItem projectItem)
        {
            // The Tag back-reference is what UpdateGroups and the menu handlers use to find the
            // project behind a row.
            projectItem.ListViewItem.Tag = projectItem;
            UpdateStatusImage(projectItem.ListViewItem, projectItem.Project);
            projectItem.ListViewItem.SubItems[0].Text = "";
            projectItem.ListViewItem.SubItems[1].Text = projectItem.Project.Name;
            // A Failure with message "m" and responsible user "u" shows "Failure - m - u is fixing
            // the build".
            projectItem.ListViewItem.SubItems[2].Text = ConvertFromPascalCase(projectItem.Project.Status.ToString("g"));
            if (!string.IsNullOrEmpty(projectItem.Project.LatestStatusMessage))
            {
                projectItem.ListViewItem.SubItems[2].Text += " - " + projectItem.Project.LatestStatusMessage;
            }

            if(projectItem.Project.Status == ProjectStatus.Failure && !string.IsNullOrEmpty(projectItem.Project.ResponsibleUserName))
            {
                projectItem.ListViewItem.SubItems[2].Text += " - " + projectItem.Project.ResponsibleUserName + " is fixing the build";   
            }
            projectItem.ListViewItem.SubItems[3].Text = projectItem.Service.Name;
            projectItem.ListViewItem.SubItems[4].Text = projectItem.Project.Group;
        }

        /// <summary>
        /// Puts a space before each uppercase letter except the first character. "NeverRun" gives
        /// "Never Run", consecutive capitals "AB" give "A B", and empty input returns empty.
        /// </summary>
        private string ConvertFromPascalCase(string input)
        {
            var value = string.Empty;
            foreach (var ch in input)
            {
                if (char.IsUpper(ch) && value.Length > 0)
                {
                    value += " ";
                }
                value += ch;
            }
            return value;
        }

        /// <summary>
        /// Copies all rows out, clears rows and groups, buckets rows by selector key, then re-adds
        /// one group per key in order of first appearance. Rows whose Tag isn't a ProjectItem are
        /// not re-added.
        /// </summary>
        private void UpdateGroups()
        {
            if (!_groupSelectors.ContainsKey(_group))
            {
                return;
            }

            var selector = _groupSelectors[_group];

            var listViewItems = new ListViewItem[listViewProjects.Items.Count];

            listViewProjects.Items.CopyTo(listViewItems, 0);

            listViewProjects.Items.Clear();
            listViewProjects.Groups.Clear();

            var selectedItems = new Dictionary<string, List<ListViewItem>>();

            foreach (var item in listViewItems)
            {
                var projectItem = item.Tag as ProjectItem;

                if (null != projectItem)
                {
                    var key = selector(projectItem);

                    if (!selectedItems.ContainsKey(key))
                    {
                        selectedItems.Add(key, new List<ListViewItem>());
                    }

                    selectedItems[key].Add(item);
                }

            }

            foreach (var group in selectedItems)
            {
                // The header text is the key itself, so projects with no group fall under a group
                // with a blank header.
                var listViewGroup = new ListViewGroup(group.Key, HorizontalAlignment.Left);
                listViewProjects.Groups.Add(listViewGroup);
                listViewGroup.Items.AddRange(group.Value.ToArray());
                // Rows go into both the group and the list, since a group only shows rows that are
                // also in the list's Items.
                listViewProjects.Items.AddRange(group.Value.ToArray());
            }

            // Sorts by the current _listSorter column and direction.
            listViewProjects.Sort();
        }

        #region Menu Strip Event Handlers

        /// <summary>
        /// Saves the choice at once so it is restored by the constructor next time. A Tag that
        /// isn't a number would make Convert.ToInt32 throw.
        /// </summary>
        private void GroupByToolStripMenuItem_Click(object sender, EventArgs e)
        {
            var item = sender as ToolStripItem;

            if (item != null && item.Tag != null)
            {
                var group = Convert.ToInt32(item.Tag);
                _group = group;
                Settings.Default.CurrentGrouping = group;
                Settings.Default.Save();
                UpdateGroups();
            }
        }

        /// <summary>
        /// Clicking a new column sorts ascending; clicking the current column again flips the
        /// direction. The sorter starts on column 1 ascending, so a first click on Project gives
        /// descending.
        /// </summary>
        private void listViewProjects_ColumnClick(object sender, ColumnClickEventArgs e)
        {
            if (e.Column != _listSorter.Column)
            {
                // Set the sort column to the new column.
                // Set the sort order to ascending by default.
                _direction = SortOrder.Ascending;
            }
            else
            {
                // Determine what the last sort order was and change it.
                _direction = (_direction == SortOrder.Ascending) ? SortOrder.Descending : SortOrder.Ascending;
            }

            // Save the new settings.
            _listSorter.Column = e.Column;
            _listSorter.Direction = _direction;

            // Perform the sort with these new sort options.
            listViewProjects.Sort();
        }

        /// <summary>
        /// With zero or several rows selected, every project action is disabled. With exactly one,
        /// Start is enabled unless the project is Running, Stopping or Terminating, and Stop is its
        /// exact opposite. Start and Stop are shown only if the service supports them. Group By is
        /// left alone.
        /// </summary>
        private void contextMenuStripStatus_Opening(object sender, CancelEventArgs e)
        {
            var oneSelected = (listViewProjects.SelectedItems.Count == 1);

            showLastErrorToolStripMenuItem.Enabled = oneSelected;
            ToolStripMenuItemStartProject.Enabled = oneSelected;
            toolStripMenuItemStopProject.Enabled = oneSelected;
            toolStripMenuItemViewBuildLog.Enabled = oneSelected;
            viewProjectHistoryToolStripMenuItem.Enabled = oneSelected;
            toolStripMenuItemTakeResponsibiltiy.Enabled = oneSelected;

            if (oneSelected)
            {
                var item = listViewProjects.SelectedItems[0].Tag as ProjectItem;

                if (item != null)
                {
                    var enableStart = item.Project.Status != ProjectStatus.Running && 
                        item.Project.Status != ProjectStatus.Stopping && 
                        item.Project.Status != ProjectStatus.Terminating;
                    ToolStripMenuItemStartProject.Enabled = enableStart;
                    toolStripMenuItemStopProject.Enabled = !enableStart;

                    ToolStripMenuItemStartProject.Visible = item.Service.CanStartBuild;
                    toolStripMenuItemStopProject.Visible = item.Service.CanStopBuild;
                    toolStripMenuItemTakeResponsibiltiy.Enabled = item.Project.Status == ProjectStatus.Failure;
                    showLastErrorToolStripMenuItem.Enabled = item.Project.Status == ProjectStatus.Failure;
                    viewProjectHistoryToolStripMenuItem.Enabled = item.Project.Status != ProjectStatus.NeverRun;
                    toolStripMenuItemViewBuildLog.Enabled = item.Project.Status != ProjectStatus.NeverRun;
                }
            }
        }

        /// <summary>
        /// Only the first selected row is used. Nothing runs if there is no selection or its Tag
        /// isn't a ProjectItem.
        /// </summary>
        private void WithSelectedProject(Action<ProjectItem> action)
        {
            if (listViewProjects.SelectedItems.Count > 0)
            {
                var listViewItem = listViewProjects.SelectedItems[0];
                var item = listViewItem.Tag as ProjectItem;
                if (item != null)
                {
                    action(item);
                }
            }
        }
        /// <summary>
        /// Commands get the service and the project name, not the ProjectItem.
        /// </summary>
        private void showLastErrorToolStripMenuItem_Click(object sender, EventArgs e)
        {
            WithSelectedProject(
                delegate(ProjectItem item) { Command.Command.Execute<CommandShowLastError>(new object[] { item.Service, item.Project.Name }); }
                );
        }

        private void ToolStripMenuItemStartProject_Click(object sender, EventArgs e)
        {
            WithSelectedProject(
                delegate(ProjectItem item) { Command.Command.Execute<CommandStartProject>(new object[] { item.Service, item.Project.Name }); }
                );
        }

        private void toolStripMenuItemStopProject_Click(object sender, EventArgs e)
        {
            WithSelectedProject(
                delegate(ProjectItem item) { Command.Command.Execute<CommandStopProject>(new object[] { item.Service, item.Project.Name }); }
                );
        }

        /// <summary>
        /// The log link is built from the service's server URL and the project name.
        /// </summary>
        private void toolStripMenuItemViewBuildLog_Click(object sender, EventArgs e)
        {
            WithSelectedProject(
                delegate(ProjectItem item)
                    {
                        WebSiteLinks.Open(item.Service.ServerUrl, WebSiteLinks.Link.BuildLog, item.Project.Name);
                    }
                );
        }

        private void viewProjectHistoryToolStripMenuItem_Click(object sender, EventArgs e)
        {
            WithSelectedProject(
                delegate(ProjectItem item)
                    {
                        WebSiteLinks.Open(item.Service.ServerUrl, WebSiteLinks.Link.ProjectHistory, item.Project.Name);
                    }
                );
        }

        #endregion

        /// <summary>
        /// Ticks the entry whose Tag matches the current grouping. The foreach cast assumes every
        /// drop-down entry is a ToolStripMenuItem.
        /// </summary>
        private void toolStripMenuItemGroupBy_DropDownOpening(object sender, EventArgs e)
        {
            foreach (ToolStripMenuItem item in toolStripMenuItemGroupBy.DropDownItems)
            {
                if (item.Tag != null)
                {
                    var group = Convert.ToInt32(item.Tag);
                    item.Checked = group == _group;
                }
            }
        }

        /// <summary>
        /// On each 50 ms tick, all running rows show the same frame, then the index advances and
        /// wraps from 12 back to 1, matching keys Running1 to Running12. The timer stops itself
        /// once no rows are running.
        /// </summary>
        private void timerAnimation_Tick(object sender, EventArgs e)
        {
            if (_runningItems.Count == 0)
            {
                timerAnimation.Stop();
                return;
            }

            var items = new ListViewItem[_runningItems.Count];
            _runningItems.CopyTo(items);

            foreach (var item in items)
            {
                item.ImageKey = "Running" + _animationIdx.ToString();
            }

            if (_animationIdx == 12)
            {
                _animationIdx = 1;
            }
            else
            {
                _animationIdx++;
            }
        }

        /// <summary>
        /// Unlike the other commands, this one also receives the form as its first argument.
        /// </summary>
        private void toolStripMenuItemTakeResponsibiltiy_Click(object sender, EventArgs e)
        {
            WithSelectedProject(
                delegate(ProjectItem item) { Command.Command.Execute<CommandTakeResponsibility>(new object[] { this, item.Service, item.Project.Name }); }
                );
        }

        /// <summary>
        /// The status text column takes the width left after the other three columns and the list's
        /// left and right margins. At width 599 that is 599 - 24 - 250 - 200 = 125 before margins.
        /// </summary>
        private void listViewProjects_Resize(object sender, EventArgs e)
        {
            // change the column widths
            var w = listViewProjects.Width;
            var firstColumnWidth = w - columnHeaderStatusImage.Width - columnHeaderProject.Width - columnHeaderServer.Width;
            
            columnHeaderStatusText.Width = firstColumnWidth - (listViewProjects.Margin.Left + listViewProjects.Margin.Right);
        }


        #region Windows Form Designer generated code

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// The Group By Tags "0", "2" and "1" must stay in step with the _groupSelectors keys. The
        /// image key names must match ProjectStatus names, the "Queued" suffixes and Running1 to
        /// Running12.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FormStatus));
            this.listViewProjects = new FBSListView();
            this.columnHeaderStatusImage = new System.Windows.Forms.ColumnHeader();
            this.columnHeaderProject = new System.Windows.Forms.ColumnHeader();
            this.columnHeaderStatusText = new System.Windows.Forms.ColumnHeader();
            this.columnHeaderServer = new System.Windows.Forms.ColumnHeader();
            this.contextMenuStripStatus = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.showLastErrorToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator2 = new System.Windows.Forms.ToolStripSeparator();
            this.ToolStripMenuItemStartProject = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItemStopProject = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator3 = new System.Windows.Forms.ToolStripSeparator();
            this.toolStripMenuItemViewBuildLog = new System.Windows.Forms.ToolStripMenuItem();
            this.viewProjectHistoryToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator4 = new System.Windows.Forms.ToolStripSeparator();
            this.toolStripMenuItemTakeResponsibiltiy = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            this.toolStripMenuItemGroupBy = new System.Windows.Forms.ToolStripMenuItem();
            this.serverToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.statusToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.projectGroupToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.imageListStatus = new System.Windows.Forms.ImageList(this.components);
            this.timerAnimation = new System.Windows.Forms.Timer(this.components);
            this.contextMenuStripStatus.SuspendLayout();
            this.SuspendLayout();
            // 
            // listViewProjects
            // 
            this.listViewProjects.AllowColumnReorder = true;
            this.listViewProjects.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.listViewProjects.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.columnHeaderStatusImage,
            this.columnHeaderProject,
            this.columnHeaderStatusText,
            this.columnHeaderServer});
            this.listViewProjects.ContextMenuStrip = this.contextMenuStripStatus;
            this.listViewProjects.FullRowSelect = true;
            this.listViewProjects.Location = new System.Drawing.Point(13, 13);
            this.listViewProjects.Name = "listViewProjects";
            this.listViewProjects.Size = new System.Drawing.Size(599, 339);
            this.listViewProjects.SmallImageList = this.imageListStatus;
            this.listViewProjects.Sorting = System.Windows.Forms.SortOrder.Descending;
            this.listViewProjects.TabIndex = 0;
            this.listViewProjects.UseCompatibleStateImageBehavior = false;
            this.listViewProjects.View = System.Windows.Forms.View.Details;
            this.listViewProjects.Resize += new System.EventHandler(this.listViewProjects_Resize);
            this.listViewProjects.ColumnClick += new System.Windows.Forms.ColumnClickEventHandler(this.listViewProjects_ColumnClick);
            // 
            // columnHeaderStatusImage
            // 
            this.columnHeaderStatusImage.Text = "";
            this.columnHeaderStatusImage.Width = 24;
            // 
            // columnHeaderProject
            // 
            this.columnHeaderProject.Text = "Project";
            this.columnHeaderProject.Width = 250;
            // 
            // columnHeaderStatusText
            // 
            this.columnHeaderStatusText.Text = "Status";
            this.columnHeaderStatusText.Width = 135;
            // 
            // columnHeaderServer
            // 
            this.columnHeaderServer.Text = "Server";
            this.columnHeaderServer.Width = 200;
            // 
            // contextMenuStripStatus
            // 
            this.contextMenuStripStatus.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.showLastErrorToolStripMenuItem,
            this.toolStripSeparator2,
            this.ToolStripMenuItemStartProject,
            this.toolStripMenuItemStopProject,
            this.toolStripSeparator3,
            this.toolStripMenuItemViewBuildLog,
            this.viewProjectHistoryToolStripMenuItem,
            this.toolStripSeparator4,
            this.toolStripMenuItemTakeResponsibiltiy,
            this.toolStripSeparator1,
            this.toolStripMenuItemGroupBy});
            this.contextMenuStripStatus.Name = "contextMenuStripStatus";
            this.contextMenuStripStatus.Size = new System.Drawing.Size(181, 182);
            this.contextMenuStripStatus.Opening += new System.ComponentModel.CancelEventHandler(this.contextMenuStripStatus_Opening);
            // 
            // showLastErrorToolStripMenuItem
            // 
            this.showLastErrorToolStripMenuItem.Name = "showLastErrorToolStripMenuItem";
            this.showLastErrorToolStripMenuItem.Size = new System.Drawing.Size(180, 22);
            this.showLastErrorToolStripMenuItem.Text = "Show Last Error";
            this.showLastErrorToolStripMenuItem.Click += new System.EventHandler(this.showLastErrorToolStripMenuItem_Click);
            // 
            // toolStripSeparator2
            // 
            this.toolStripSeparator2.Name = "toolStripSeparator2";
            this.toolStripSeparator2.Size = new System.Drawing.Size(177, 6);
            // 
            // ToolStripMenuItemStartProject
            // 
            this.ToolStripMenuItemStartProject.Image = global::FinalBuilderServer.Notification.Properties.Resources.RunProject;
            this.ToolStripMenuItemStartProject.Name = "ToolStripMenuItemStartProject";
            this.ToolStripMenuItemStartProject.Size = new System.Drawing.Size(180, 22);
            this.ToolStripMenuItemStartProject.Text = "Start Project";
            this.ToolStripMenuItemStartProject.Click += new System.EventHandler(this.ToolStripMenuItemStartProject_Click);
            // 
            // toolStripMenuItemStopProject
            // 
            this.toolStripMenuItemStopProject.Image = global::FinalBuilderServer.Notification.Properties.Resources.StopProject;
            this.toolStripMenuItemStopProject.Name = "toolStripMenuItemStopProject";
            this.toolStripMenuItemStopProject.Size = new System.Drawing.Size(180, 22);
            this.toolStripMenuItemStopProject.Text = "Stop Project";
            this.toolStripMenuItemStopProject.Click += new System.EventHandler(this.toolStripMenuItemStopProject_Click);
            // 
            // toolStripSeparator3
            // 
            this.toolStripSeparator3.Name = "toolStripSeparator3";
            this.toolStripSeparator3.Size = new System.Drawing.Size(177, 6);
            // 
            // toolStripMenuItemViewBuildLog
            // 
            this.toolStripMenuItemViewBuildLog.Name = "toolStripMenuItemViewBuildLog";
            this.toolStripMenuItemViewBuildLog.Size = new System.Drawing.Size(180, 22);
            this.toolStripMenuItemViewBuildLog.Text = "View Build Log";
            this.toolStripMenuItemViewBuildLog.Click += new System.EventHandler(this.toolStripMenuItemViewBuildLog_Click);
            // 
            // viewProjectHistoryToolStripMenuItem
            // 
            this.viewProjectHistoryToolStripMenuItem.Name = "viewProjectHistoryToolStripMenuItem";
            this.viewProjectHistoryToolStripMenuItem.Size = new System.Drawing.Size(180, 22);
            this.viewProjectHistoryToolStripMenuItem.Text = "View Project History";
            this.viewProjectHistoryToolStripMenuItem.Click += new System.EventHandler(this.viewProjectHistoryToolStripMenuItem_Click);
            // 
            // toolStripSeparator4
            // 
            this.toolStripSeparator4.Name = "toolStripSeparator4";
            this.toolStripSeparator4.Size = new System.Drawing.Size(177, 6);
            // 
            // toolStripMenuItemTakeResponsibiltiy
            // 
            this.toolStripMenuItemTakeResponsibiltiy.Image = global::FinalBuilderServer.Notification.Properties.Resources.Responsiblity;
            this.toolStripMenuItemTakeResponsibiltiy.Name = "toolStripMenuItemTakeResponsibiltiy";
            this.toolStripMenuItemTakeResponsibiltiy.Size = new System.Drawing.Size(180, 22);
            this.toolStripMenuItemTakeResponsibiltiy.Text = "Take Responsibility";
            this.toolStripMenuItemTakeResponsibiltiy.Click += new System.EventHandler(this.toolStripMenuItemTakeResponsibiltiy_Click);
            // 
            // toolStripSeparator1
            // 
            this.toolStripSeparator1.Name = "toolStripSeparator1";
            this.toolStripSeparator1.Size = new System.Drawing.Size(177, 6);
            // 
            // toolStripMenuItemGroupBy
            // 
            this.toolStripMenuItemGroupBy.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.serverToolStripMenuItem,
            this.statusToolStripMenuItem,
            this.projectGroupToolStripMenuItem});
            this.toolStripMenuItemGroupBy.Image = global::FinalBuilderServer.Notification.Properties.Resources.Group;
            this.toolStripMenuItemGroupBy.Name = "toolStripMenuItemGroupBy";
            this.toolStripMenuItemGroupBy.Size = new System.Drawing.Size(180, 22);
            this.toolStripMenuItemGroupBy.Text = "Group By";
            this.toolStripMenuItemGroupBy.DropDownOpening += new System.EventHandler(this.toolStripMenuItemGroupBy_DropDownOpening);
            // 
            // serverToolStripMenuItem
            // 
            this.serverToolStripMenuItem.Name = "serverToolStripMenuItem";
            this.serverToolStripMenuItem.Size = new System.Drawing.Size(147, 22);
            this.serverToolStripMenuItem.Tag = "0";
            this.serverToolStripMenuItem.Text = "Server";
            this.serverToolStripMenuItem.Click += new System.EventHandler(this.GroupByToolStripMenuItem_Click);
            // 
            // statusToolStripMenuItem
            // 
            this.statusToolStripMenuItem.Name = "statusToolStripMenuItem";
            this.statusToolStripMenuItem.Size = new System.Drawing.Size(147, 22);
            this.statusToolStripMenuItem.Tag = "2";
            this.statusToolStripMenuItem.Text = "Project Status";
            this.statusToolStripMenuItem.Click += new System.EventHandler(this.GroupByToolStripMenuItem_Click);
            // 
            // projectGroupToolStripMenuItem
            // 
            this.projectGroupToolStripMenuItem.Name = "projectGroupToolStripMenuItem";
            this.projectGroupToolStripMenuItem.Size = new System.Drawing.Size(147, 22);
            this.projectGroupToolStripMenuItem.Tag = "1";
            this.projectGroupToolStripMenuItem.Text = "Project Group";
            this.projectGroupToolStripMenuItem.Click += new System.EventHandler(this.GroupByToolStripMenuItem_Click);
            // 
            // imageListStatus
            // 
            this.imageListStatus.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageListStatus.ImageStream")));
            this.imageListStatus.TransparentColor = System.Drawing.Color.Transparent;
            this.imageListStatus.Images.SetKeyName(0, "Running1");
            this.imageListStatus.Images.SetKeyName(1, "Running2");
            this.imageListStatus.Images.SetKeyName(2, "Running3");
            this.imageListStatus.Images.SetKeyName(3, "Running4");
            this.imageListStatus.Images.SetKeyName(4, "Running5");
            this.imageListStatus.Images.SetKeyName(5, "Running6");
            this.imageListStatus.Images.SetKeyName(6, "Running7");
            this.imageListStatus.Images.SetKeyName(7, "Running8");
            this.imageListStatus.Images.SetKeyName(8, "Running9");
            this.imageListStatus.Images.SetKeyName(9, "Running10");
            this.imageListStatus.Images.SetKeyName(10, "Running11");
            this.imageListStatus.Images.SetKeyName(11, "Running12");
            this.imageListStatus.Images.SetKeyName(12, "NeverRun");
            this.imageListStatus.Images.SetKeyName(13, "Queued");
            this.imageListStatus.Images.SetKeyName(14, "Success");
            this.imageListStatus.Images.SetKeyName(15, "SuccessQueued");
            this.imageListStatus.Images.SetKeyName(16, "Failure");
            this.imageListStatus.Images.SetKeyName(17, "FailureQueued");
            this.imageListStatus.Images.SetKeyName(18, "Stopping");
            this.imageListStatus.Images.SetKeyName(19, "Terminating");
            this.imageListStatus.Images.SetKeyName(20, "Terminated");
            this.imageListStatus.Images.SetKeyName(21, "Stopped");
            // 
            // timerAnimation
            // 
            this.timerAnimation.Interval = 50;
            this.timerAnimation.Tick += new System.EventHandler(this.timerAnimation_Tick);
            // 
            // FormStatus
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(624, 364);
            this.Controls.Add(this.listViewProjects);
            this.DoubleBuffered = true;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MinimumSize = new System.Drawing.Size(640, 400);
            this.Name = "FormStatus";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "FinalBuilder Server - Status";
            this.contextMenuStripStatus.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.ColumnHeader columnHeaderStatusImage;
        private System.Windows.Forms.ColumnHeader columnHeaderProject;
        private System.Windows.Forms.ColumnHeader columnHeaderStatusText;
        private System.Windows.Forms.ImageList imageListStatus;
        private System.Windows.Forms.ColumnHeader columnHeaderServer;
        private System.Windows.Forms.ContextMenuStrip contextMenuStripStatus;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItemGroupBy;
        private System.Windows.Forms.ToolStripMenuItem serverToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem statusToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem projectGroupToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem ToolStripMenuItemStartProject;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator1;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItemStopProject;
        private System.Windows.Forms.ToolStripMenuItem showLastErrorToolStripMenuItem;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator2;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator3;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItemViewBuildLog;
        private System.Windows.Forms.ToolStripMenuItem viewProjectHistoryToolStripMenuItem;
        private System.Windows.Forms.Timer timerAnimation;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator4;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItemTakeResponsibiltiy;
        private FBSListView listViewProjects;

        #endregion

        /// <summary>
        /// Rows currently shown, per service URL; cleared whenever settings change.
        /// </summary>
        private Dictionary<string, List<ProjectItem>> _items = new Dictionary<string, List<ProjectItem>>();
        /// <summary>
        /// Current grouping key into _groupSelectors, kept in step with
        /// Settings.Default.CurrentGrouping.
        /// </summary>
        private int _group;
        private readonly IndexBasedColumnSorter _listSorter;

        private Dictionary<int, GroupBySelector> _groupSelectors;

        /// <summary>
        /// Frame number appended to "Running" on the next timer tick.
        /// </summary>
        private int _animationIdx;
        /// <summary>
        /// Rows whose project is Running; the animation timer runs while this is non-empty.
        /// </summary>
        private readonly List<ListViewItem> _runningItems = new List<ListViewItem>();
        /// <summary>
        /// Last chosen sort direction, flipped by repeated clicks on the same column.
        /// </summary>
        private SortOrder _direction = SortOrder.Ascending;
    }
}
