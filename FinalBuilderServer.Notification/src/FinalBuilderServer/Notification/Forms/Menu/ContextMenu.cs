/*
 * Builds the tray context menu with fixed Status, Options, Refresh, separator and Exit items, and
 * keeps one ContextMenuSection per service URL. Update adds, refreshes or drops a service's
 * section depending on whether its server URL is still among the configured servers. A settings
 * change drops every section, so each is rebuilt on that service's next Update. While the menu is
 * open, a timer raises Animate so subscribers can redraw.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Collections.Generic;

using FinalBuilderServer.Notification.Service;
using FinalBuilderServer.Notification.Properties;
using FinalBuilderServer.Notification.Command;
using FinalBuilderServer.Notification.Configuration;
using FinalBuilderServer.Notification.Forms.Menu.LayoutManagers;

using Settings = SolviRia.FinalBuilderServer.Notification.Properties.Settings;

namespace FinalBuilderServer.Notification.Forms.Menu
{
	internal class ContextMenu : ContextMenuStrip
	{
		private ToolStripMenuItem _statusMenuItem;
		private ToolStripMenuItem _optionsMenuItem;
		private ToolStripMenuItem _refreshMenuItem;
		private ToolStripSeparator _exitSeperator;
        private ToolStripMenuItem _exitMenuItem;

		/// <summary>
		/// Runs only between OnOpening and OnClosing, ticking every 50 ms; each tick raises
		/// Animate.
		/// </summary>
		private Timer _animationTimer;

        internal event EventHandler Animate;

        public Dictionary<string, ContextMenuSection> Sections { get; private set; }

        public bool IsOpened { get; private set; }

		internal ContextMenu() : base()
		{
			InitializeComponent();
		}

        internal ContextMenu(IContainer container)
            : base(container)
        {
            InitializeComponent();
        }

        private void InitializeComponent()
		{
            Sections = new Dictionary<string, ContextMenuSection>();

            _animationTimer = new Timer();
            _animationTimer.Interval = 50;
            _animationTimer.Tick += new EventHandler(AnimationTimer_Tick);

			_statusMenuItem = new ToolStripMenuItem("&Status");
			_statusMenuItem.Font = new Font(_statusMenuItem.Font, FontStyle.Bold);
			_statusMenuItem.Click += delegate { Command.Command.Execute<CommandShowStatusForm>(); };
			Items.Add(_statusMenuItem);
			
			_optionsMenuItem = new ToolStripMenuItem("&Options");
			_optionsMenuItem.Click += delegate { Command.Command.Execute<CommandOpenOptionsDialog>(); };
			Items.Add(_optionsMenuItem);

			_refreshMenuItem = new ToolStripMenuItem("&Refresh");
			_refreshMenuItem.Click += delegate{ if (Program.ServicePolling != null) Program.ServicePolling.UpdateAll(); };
			Items.Add(_refreshMenuItem);

			_exitSeperator = new ToolStripSeparator();
            Items.Add(_exitSeperator);

			_exitMenuItem	  = new ToolStripMenuItem("&Exit");
			_exitMenuItem.Click += delegate { Command.Command.Execute<CommandExit>(); };
			Items.Add(_exitMenuItem);

            Settings.Default.Changed += delegate { RemoveAll(); };
		}


		protected override void OnOpening(CancelEventArgs e)
		{
            IsOpened = true;
            _animationTimer.Start();
            base.OnOpening(e);
		}

        protected override void OnClosing(ToolStripDropDownClosingEventArgs e)
        {
            IsOpened = false;
            _animationTimer.Stop();
            base.OnClosing(e);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                _animationTimer.Dispose();
            }
            base.Dispose(disposing);
        }

        private void AnimationTimer_Tick(Object sender, EventArgs e)
        {
            OnAnimate();
        }

        protected void OnAnimate() 
        {
            if (Animate != null)
                Animate(this, EventArgs.Empty);
        }

		internal void Update(ServiceProxy service)
		{
            // A service whose ServerUrl matches no configured WebSiteUrl loses its section and
            // gets no new one; when Servers is null, this check is skipped and every service keeps
            // a section.
            if (Settings.Default.Servers != null && 
                Array.Exists<ServerDescription>(Settings.Default.Servers,
                    delegate(ServerDescription server) { return String.Equals(service.ServerUrl, server.WebSiteUrl); }) == false)
            {
                if (Sections.ContainsKey(service.ServiceUrl))
                {
                    Sections[service.ServiceUrl].Remove();
                    Sections.Remove(service.ServiceUrl);
                }
                return;
            }

			if (Sections.ContainsKey(service.ServiceUrl) == false)
			{
				// The position is Status's current index, so the new section's anchor goes in just
				// above Status, below any sections made earlier.
				Sections.Add(service.ServiceUrl, new ContextMenuSection(service, this, this.Items.IndexOf(_statusMenuItem)));
			}

			// Runs for new and existing sections alike; the first call replaces the section's
			// loading item.
			Sections[service.ServiceUrl].Update(service);
		}

        internal void RemoveAll()
        {
            // Each section takes out its own items and anchor; clearing the dictionary makes the
            // next Update for a service build a fresh section.
            foreach (ContextMenuSection section in Sections.Values)
            {
                section.Remove();
            }
            Sections.Clear();
        }
	}
}
