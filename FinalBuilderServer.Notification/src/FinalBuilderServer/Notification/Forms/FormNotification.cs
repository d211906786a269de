/*
 * Hidden main window that reacts to service polls. ServiceChanged refreshes the tray menu, or
 * holds the refresh while the menu is open, then asks the detector which builds to announce and
 * plays a sound, runs the extensions and queues a popup for each of them. Popups appear one at a
 * time: ShowNextNotification opens one only when none is up, and each timer tick disposes the
 * current popup and pulls the next from the queue. Services held during an open menu are applied
 * when it closes.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Media;
using System.Windows.Forms;
using FinalBuilderServer.Notification.Command;
using FinalBuilderServer.Notification.Extensions;
using FinalBuilderServer.Notification.Service;
using SolviRia.FinalBuilderServer.Notification.Properties;

namespace FinalBuilderServer.Notification.Forms
{
    /// <summary>
    /// The hidden main window: owns the tray icon and its menu, and announces finished builds
    /// with a popup, a sound and the plug-ins.
    /// </summary>
    internal class FormNotification : Form
    {
        /// <summary>
        /// Turns each non-faulted service poll into the items announced in ServiceChanged.
        /// </summary>
        private readonly ProjectChangeDetector _detector = new ProjectChangeDetector();
        /// <summary>
        /// Popups waiting to be shown; only items whose result type has visual notification enabled
        /// are queued here.
        /// </summary>
        private readonly Queue<NotificationQueueItem> _notifications = new Queue<NotificationQueueItem>();
        /// <summary>
        /// The popup on screen, or null; while it is set, ShowNextNotification does nothing until
        /// the timer tick clears it.
        /// </summary>
        private Form _popup;
        /// <summary>
        /// A set, so a service polled several times while the menu is open is applied only once on
        /// close.
        /// </summary>
        private readonly HashSet<ServiceProxy> _heldServices = new HashSet<ServiceProxy>();

        public FormNotification()
        {
            InitializeComponent();
        }

        internal void ServiceChanged(object sender, ServiceChangedEventArgs e)
        {
            // Items taken off the open menu break the painting of their open submenus: the poll is
            // held and applied once the menu has closed.
            if (contextMenu.IsOpened)
                _heldServices.Add(e.Service);
            else
                contextMenu.Update(e.Service);
            // A faulted service still updates the menu but yields no sound, extension call or
            // popup.
            if (e.Service.IsFaulted)
                return;
            foreach (NotificationQueueItem item in _detector.Update(e.Service))
            {
                // Any status other than Success counts as a failure for the sound, the popup
                // setting and the popup text.
                bool success = item.Project.Status == ProjectStatus.Success;
                PlaySound(success ? Settings.Default.BuildSuccessfulSound : Settings.Default.BuildFailureSound);
                // Extensions run for every announced build, whether or not its popup is enabled.
                ExtensionExecutionManager.Execute(item.ServerURL, item.Project);
                if (success ? Settings.Default.EnableVisualSuccessNotification : Settings.Default.EnableVisualFailureNotification)
                    _notifications.Enqueue(item);
            }
            // Called even when nothing was queued; it returns at once if a popup is up or the
            // queue is empty.
            ShowNextNotification();
        }

        private static void PlaySound(string path)
        {
            // An empty or null sound setting means no sound.
            if (!String.IsNullOrEmpty(path))
            {
                using (SoundPlayer player = new SoundPlayer(path))
                {
                    player.Play();
                }
            }
        }

        private void ShowNextNotification()
        {
            if (_popup != null || _notifications.Count == 0)
                return;
            NotificationQueueItem item = _notifications.Dequeue();
            _popup = new Form();
            _popup.FormBorderStyle = FormBorderStyle.FixedToolWindow;
            _popup.ShowInTaskbar = false;
            _popup.StartPosition = FormStartPosition.Manual;
            _popup.Size = new Size(300, 90);
            _popup.Text = String.Format("{0} - {1}", item.Project.Name, item.Project.Status);
            Label label = new Label();
            label.Dock = DockStyle.Fill;
            label.TextAlign = ContentAlignment.MiddleCenter;
            label.Text = String.Format("{0} on {1}: {2}", item.Project.Name, item.ServerURL, item.Project.Status == ProjectStatus.Success ? "build successful" : "build failed");
            label.Click += delegate { Command.Command.Execute<CommandShowStatusForm>(); };
            _popup.Controls.Add(label);
            Rectangle area = Screen.PrimaryScreen.WorkingArea;
            // Bottom-right corner of the primary working area: a 1920x1040 area places the 300x90
            // popup at (1620, 950).
            _popup.Location = new Point(area.Right - _popup.Width, area.Bottom - _popup.Height);
            NativeMethods.ShowFormNonActivated(_popup);
            // Timeout in milliseconds, the unit System.Windows.Forms.Timer.Interval takes.
            timerPopup.Interval = Settings.Default.NotificationTimeout;
            timerPopup.Start();
        }

        private void timerPopup_Tick(object sender, EventArgs e)
        {
            // Stopped first; if another popup follows, ShowNextNotification restarts the timer
            // with the current timeout.
            timerPopup.Stop();
            _popup.Dispose();
            _popup = null;
            ShowNextNotification();
        }

        private void contextMenu_Closed(object sender, ToolStripDropDownClosedEventArgs e)
        {
            // Applies the polls that ServiceChanged held back while the menu was open.
            foreach (ServiceProxy service in _heldServices)
                contextMenu.Update(service);
            _heldServices.Clear();
        }

        private void notifyIcon_DoubleClick(object sender, EventArgs e)
        {
            Command.Command.Execute<CommandShowStatusForm>();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FormNotification));
            this.contextMenu = new FinalBuilderServer.Notification.Forms.Menu.ContextMenu(this.components);
            this.notifyIcon = new System.Windows.Forms.NotifyIcon(this.components);
            this.timerPopup = new System.Windows.Forms.Timer(this.components);
            this.SuspendLayout();
            // 
            // contextMenu
            // 
            this.contextMenu.Closed += new System.Windows.Forms.ToolStripDropDownClosedEventHandler(this.contextMenu_Closed);
            // 
            // notifyIcon
            // 
            this.notifyIcon.ContextMenuStrip = this.contextMenu;
            this.notifyIcon.Icon = ((System.Drawing.Icon)(resources.GetObject("notifyIcon.Icon")));
            this.notifyIcon.Text = "FinalBuilder Server";
            this.notifyIcon.Visible = true;
            this.notifyIcon.DoubleClick += new System.EventHandler(this.notifyIcon_DoubleClick);
            // 
            // timerPopup
            // 
            this.timerPopup.Tick += new System.EventHandler(this.timerPopup_Tick);
            // 
            // FormNotification
            // 
            this.ClientSize = new System.Drawing.Size(1, 1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Name = "FormNotification";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.Manual;
            this.Text = "FinalBuilder Server Notification";
            this.ResumeLayout(false);
        }

        private System.ComponentModel.IContainer components;
        private FinalBuilderServer.Notification.Forms.Menu.ContextMenu contextMenu;
        private System.Windows.Forms.NotifyIcon notifyIcon;
        private System.Windows.Forms.Timer timerPopup;
    }
}
