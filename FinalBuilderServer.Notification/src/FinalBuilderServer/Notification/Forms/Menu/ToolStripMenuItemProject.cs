/*
 * Shows one project as a menu item whose text, icon and sub-items reflect the project's latest
 * status. The constructor builds a fixed sub-menu of commands and web links that act on the
 * captured service and project name. Each later Update copies in fresh ProjectInformation, raises
 * GroupChanged when the group differs from before, and sets the text, the image and which commands
 * are enabled. While the project is running, the icon is animated by hooking the context menu's
 * Animate event and stepping through twelve cached frames, which are disposed once the status
 * leaves Running.
 */
using System;
using System.Windows.Forms;
using FinalBuilderServer.Notification.Properties;
using FinalBuilderServer.Notification.Command;
using FinalBuilderServer.Notification.Service;

namespace FinalBuilderServer.Notification.Forms.Menu
{
	internal class ToolStripMenuItemProject : ToolStripMenuItem
	{
		private string _projectName;
		/// <summary>
		/// Set by the first Update so the name and the initial group are taken only once.
		/// </summary>
		private bool _isCreated;

		private string _group;

		private bool _isAnimating;
		private int _animationFrameCount;
		/// <summary>
		/// Frames for the running icon, loaded by StartAnimation and disposed and cleared by
		/// StopAnimation.
		/// </summary>
		private System.Drawing.Image[] _animationCache;

		internal event EventHandler GroupChanged;

		private ContextMenu _contextMenu;
		private ToolStripMenuItem _lastErrorMenuItem;
		private ToolStripMenuItem _startMenuItem;
		private ToolStripMenuItem _stopMenuItem;
		private ToolStripMenuItem _viewLogMenuItem;
		private ToolStripMenuItem _viewHistoryMenuItem;

		internal ToolStripMenuItemProject(ContextMenu contextMenu, ServiceProxy service, string projectName)
		{
			_contextMenu = contextMenu;
			_projectName = projectName;

			CreateMenuItems(service);
		}

		private void CreateMenuItems(ServiceProxy service)
		{
			_lastErrorMenuItem = new ToolStripMenuItem("Show Last Error");
			_lastErrorMenuItem.Click += delegate
				{
					Command.Command.Execute<CommandShowLastError>(new object[] { service, _projectName });
				};

			_startMenuItem = new ToolStripMenuItem("Start Project");
			_startMenuItem.Image = Resources.RunProject;
			// Visibility is set only here, from the service's capabilities; Update changes only
			// Enabled.
			_startMenuItem.Visible = service.CanStartBuild;
			_startMenuItem.Click += delegate
				{
					Command.Command.Execute<CommandStartProject>(new object[] { service, _projectName });
				};

			_stopMenuItem = new ToolStripMenuItem("Stop Project");
			_stopMenuItem.Image = Resources.StopProject;
			_stopMenuItem.Visible = service.CanStopBuild;
			_stopMenuItem.Click += delegate
				{
					Command.Command.Execute<CommandStopProject>(new object[] { service, _projectName });
				};

			_viewLogMenuItem = new ToolStripMenuItem("View Project Log");
			_viewLogMenuItem.Click += delegate
				{
					WebSiteLinks.Open(service.ServerUrl, WebSiteLinks.Link.BuildLog, _projectName);
				};

			_viewHistoryMenuItem = new ToolStripMenuItem("View Project History");
			_viewHistoryMenuItem.Click += delegate
				{
					WebSiteLinks.Open(service.ServerUrl, WebSiteLinks.Link.ProjectHistory, _projectName);
				};

			DropDownItems.Add(_lastErrorMenuItem);
			DropDownItems.Add(new ToolStripSeparator());
			DropDownItems.Add(_startMenuItem);
			DropDownItems.Add(_stopMenuItem);
			// The second separator is added only when the start or the stop item is shown, so two
			// separators never end up next to each other.
			if (service.CanStartBuild || service.CanStopBuild)
				DropDownItems.Add(new ToolStripSeparator());
			DropDownItems.Add(_viewLogMenuItem);
			DropDownItems.Add(_viewHistoryMenuItem);
		}

		internal string Group
		{
			get
			{
				return _group;
			}
			set
			{
				string oldValue = _group;
				_group = value;

				if (!String.Equals(oldValue, value))
					OnGroupChanged();
			}
		}

		internal void Update(ProjectInformation projectInfo)
		{
			if (!_isCreated)
			{
				//Set these once
				Text = projectInfo.Name;
				// Written to the field rather than the property so the first value doesn't raise
				// GroupChanged; the property assignment below then sees no change.
				_group = projectInfo.Group;
				_isCreated = true;
			}

			Group = projectInfo.Group;
			SetStatus(projectInfo);
		}

		private void SetStatus(ProjectInformation projectInfo)
		{
			//Make sure we're not animating; unless we're actually running
			if (projectInfo.Status != ProjectStatus.Running && _isAnimating)
				StopAnimation();

			//Out of the running
			if (projectInfo.IsSuspended)
			{
				// Suspension changes only the text; the current image is kept.
				Text = String.Format("{0} (Suspended)", projectInfo.Name);
			}
			else
			{
				//In the running?
				if (projectInfo.IsQueued && projectInfo.QueuedStartTime != null && projectInfo.Status != ProjectStatus.Running)
				{
					//Set the right image
					switch (projectInfo.Status)
					{
						case ProjectStatus.Failure:
						case ProjectStatus.ConfigurationError:
						case ProjectStatus.Terminated:
						case ProjectStatus.Stopping:
						case ProjectStatus.Terminating:
							Image = Resources.FailureQueued;
							break;
						case ProjectStatus.Success:
							Image = Resources.SuccessQueued;
							break;
						default:
							Image = Resources.Queued;
							break;
					}

					// A start time still ahead is shown in the short time pattern, for example
					// "Build (Queued until 14:30)". Once that time has passed, the item reads
					// "Waiting to Start".
					if (DateTime.Now <= projectInfo.QueuedStartTime.Value)
						Text = String.Format("{0} (Queued until {1:t})", projectInfo.Name, projectInfo.QueuedStartTime.Value);
					else
						Text = String.Format("{0} (Waiting to Start)", projectInfo.Name);
				}
				else
				{
					Text = projectInfo.Name;

					//Set the image
					switch (projectInfo.Status)
					{
						case ProjectStatus.Failure:
						case ProjectStatus.ConfigurationError:
						case ProjectStatus.Terminated:
							Image = Resources.Failure;
							break;
						case ProjectStatus.Success:
							Image = Resources.Success;
							break;
						case ProjectStatus.Running:
							StartAnimation();
							break;
						case ProjectStatus.Stopping:
							Image = Resources.Stopping;
							break;
						case ProjectStatus.Terminating:
							Image = Resources.Terminating;
							break;
						case ProjectStatus.NeverRun:
							Image = Resources.NeverRun;
							break;
						default:
							break;
					}
				}
			}

			// True when the project is not running, stopping or terminating. Start is enabled in
			// that case, and Stop only otherwise.
			bool isBuilding = projectInfo.Status != ProjectStatus.Running &&
				projectInfo.Status != ProjectStatus.Stopping && projectInfo.Status != ProjectStatus.Terminating;

			_startMenuItem.Enabled = isBuilding;
			_stopMenuItem.Enabled = !isBuilding;
			// Show Last Error is enabled only after a plain Failure, not after ConfigurationError
			// or Terminated.
			_lastErrorMenuItem.Enabled = projectInfo.Status == ProjectStatus.Failure;
			_viewHistoryMenuItem.Enabled = projectInfo.Status != ProjectStatus.NeverRun;
			_viewLogMenuItem.Enabled = projectInfo.Status != ProjectStatus.NeverRun;
		}

		private void StartAnimation()
		{
			// The guard keeps repeated Running updates from reloading the frames or subscribing
			// Animate twice.
			if (!_isAnimating)
			{
				_animationFrameCount = 0;
				_animationCache = LoadAnimationFrames();
				_contextMenu.Animate += Animate;
				_isAnimating = true;
			}
		}

		private void StopAnimation()
		{
			if (_isAnimating)
			{
				_contextMenu.Animate -= Animate;
				_isAnimating = false;
				_animationFrameCount = 0;
				// The image is cleared before the frames are disposed, so the item no longer shows
				// one of the disposed bitmaps.
				Image = null;

				foreach (System.Drawing.Image animationFrame in _animationCache)
				{
					animationFrame.Dispose();
				}
				_animationCache = null;
			}
		}

		private System.Drawing.Image[] LoadAnimationFrames()
		{
			int animationFrames = 12;
			System.Drawing.Image[] images = new System.Drawing.Image[animationFrames];

			for (int i = 0; i < animationFrames; i++)
			{
				// Frames come from resources named Running1 to Running12; a resource that is
				// missing or isn't a bitmap leaves its slot null.
				System.Drawing.Bitmap bitmap = Resources.ResourceManager.GetObject(String.Format("Running{0}", i + 1)) as System.Drawing.Bitmap;
				if (bitmap != null)
					images[i] = bitmap;
			}

			return images;
		}

		/// <summary>
		/// Animates the menu item
		/// </summary>
		/// <param name="sender">Event sender.</param>
		/// <param name="e">Event arguments.</param>
		private void Animate(object sender, EventArgs e)
		{
			Image = _animationCache[_animationFrameCount];
			// Counts 0, 1, … 11 and then wraps to 0, so each Animate tick shows the next of the 12
			// frames. The 11 here must match the frame count in LoadAnimationFrames.
			_animationFrameCount = _animationFrameCount < 11 ? _animationFrameCount + 1 : 0;
		}

		protected void OnGroupChanged()
		{
			if (GroupChanged != null)
				GroupChanged(this, EventArgs.Empty);
		}
	}
}
