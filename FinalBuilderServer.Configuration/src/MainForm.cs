/*
 * Builds the three-tab configuration window and drives the web site's lifecycle through one
 * IWebConfigurationHandler chosen for the installed IIS version. Site and host changes run inside
 * Run, so a failure becomes an error line in the log list instead of an exception. Each web action
 * is followed by ShowWebConfiguration, which rebuilds the edit control and button states from what
 * the handler now reports. Log entries from anywhere in the program arrive through
 * Logger.EntryReceived.
 */
using System;
using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;
using FinalBuilderServer.Configuration.Logging;
using FinalBuilderServer.Configuration.Remoting;
using FinalBuilderServer.Configuration.Services;
using FinalBuilderServer.Configuration.Web;

namespace FinalBuilderServer.Configuration
{
    /// <summary>
    /// Main window: the web site (through the handler for the installed IIS version), the Windows
    /// services, the management server host, and the log.
    /// </summary>
    public class MainForm : Form
    {
        /// <summary>
        /// Null when the factory failed or found no handler. ShowWebConfiguration then leaves all
        /// four web buttons disabled, which keeps the click handlers from reaching a null handler.
        /// </summary>
        private IWebConfigurationHandler _handler;
        /// <summary>
        /// Present only while the site is configured and the factory supplied a control; Update is
        /// enabled only then.
        /// </summary>
        private IHandlerEditControl _editControl;
        private Label labelWebStatus = new Label();
        private Panel panelEdit = new Panel();
        private Button buttonCreate, buttonUpdate, buttonRemove, buttonOpen;
        private ListBox listBoxLog = new ListBox();

        public MainForm()
        {
            Text = "FinalBuilder Server Configuration";
            ClientSize = new Size(600, 520);
            // Each entry is added and then selected, which scrolls the list to the newest line.
            Logger.EntryReceived += delegate(LogEntry entry) { listBoxLog.SelectedIndex = listBoxLog.Items.Add(String.Format("{0}: {1}", entry.Type, entry.Message)); };

            FlowLayoutPanel panelWebButtons = new FlowLayoutPanel();
            panelWebButtons.Dock = DockStyle.Bottom;
            panelWebButtons.Height = 32;
            buttonCreate = AddButton(panelWebButtons, "Create...", new EventHandler(buttonCreate_Click));
            buttonUpdate = AddButton(panelWebButtons, "Update", new EventHandler(buttonUpdate_Click));
            buttonRemove = AddButton(panelWebButtons, "Remove", new EventHandler(buttonRemove_Click));
            buttonOpen = AddButton(panelWebButtons, "Open", new EventHandler(buttonOpen_Click));
            labelWebStatus.Dock = DockStyle.Top;
            panelEdit.Dock = DockStyle.Fill;
            TabPage tabPageWeb = new TabPage("Web Site");
            tabPageWeb.Controls.Add(panelEdit);
            tabPageWeb.Controls.Add(labelWebStatus);
            // Docking runs in reverse order of adding, so the button bar and status label take
            // their edges before panelEdit fills the rest.
            tabPageWeb.Controls.Add(panelWebButtons);

            TabPage tabPageServices = new TabPage("Services");
            ServicesControl servicesControl = new ServicesControl();
            servicesControl.Dock = DockStyle.Fill;
            tabPageServices.Controls.Add(servicesControl);

            ManagementControl managementControl = new ManagementControl();
            managementControl.Dock = DockStyle.Top;
            FlowLayoutPanel panelManagementButtons = new FlowLayoutPanel();
            panelManagementButtons.Dock = DockStyle.Bottom;
            panelManagementButtons.Height = 32;
            // The host is saved through the same Run wrapper, so a file error is logged instead of
            // thrown.
            AddButton(panelManagementButtons, "Save", delegate { Run("save the management server host", managementControl.Save); });
            TabPage tabPageManagement = new TabPage("Management Server");
            tabPageManagement.Controls.Add(managementControl);
            tabPageManagement.Controls.Add(panelManagementButtons);

            TabControl tabControl = new TabControl();
            tabControl.Dock = DockStyle.Fill;
            tabControl.TabPages.AddRange(new TabPage[] { tabPageWeb, tabPageServices, tabPageManagement });
            listBoxLog.Dock = DockStyle.Bottom;
            listBoxLog.Height = 120;
            Controls.Add(tabControl);
            Controls.Add(listBoxLog);

            // If the factory throws, the error is logged and _handler stays null.
            Run("find the web configuration handler", delegate { _handler = WebConfigurationFactory.CreateHandler(); });
            ShowWebConfiguration();
        }

        private static Button AddButton(Control panel, string text, EventHandler click)
        {
            Button button = new Button();
            button.Text = text;
            button.Click += click;
            panel.Controls.Add(button);
            return button;
        }

        /// <summary>
        /// Runs method and turns any exception into one logged error such as "Could not update the
        /// web site: &lt;message&gt;", after which the caller carries on.
        /// </summary>
        private static void Run(string action, MethodInvoker method)
        {
            try
            {
                method();
            }
            catch (Exception ex)
            {
                Logger.Write(LogEntryType.Error, "Could not {0}: {1}", action, ex.Message);
            }
        }

        /// <summary>
        /// A configured site shows the handler's edit control; otherwise only Create is offered.
        /// </summary>
        private void ShowWebConfiguration()
        {
            // The edit control is recreated on every call and loaded from the handler, so after an
            // action it shows the values just saved.
            bool configured = _handler != null && _handler.IsConfigured();
            panelEdit.Controls.Clear();
            _editControl = configured ? WebConfigurationFactory.CreateHandlerControl(_handler) : null;
            if (_editControl != null)
            {
                _editControl.LoadExistingValues(_handler);
                ((Control)_editControl).Dock = DockStyle.Fill;
                panelEdit.Controls.Add((Control)_editControl);
            }
            labelWebStatus.Text = _handler == null ? "No handler for the installed IIS version." : configured ? "Configured: " + _handler.GetUrl() : "The web site is not configured.";
            buttonCreate.Enabled = _handler != null && !configured;
            buttonUpdate.Enabled = _editControl != null;
            buttonRemove.Enabled = buttonOpen.Enabled = configured;
        }

        private void buttonCreate_Click(object sender, EventArgs e)
        {
            // Cancelling the wizard returns before anything is written. On OK, CommitChanges runs
            // before the files are extracted to the handler's Path and the site is created.
            using (IISConfigurationWizardDialog wizard = WebConfigurationFactory.CreateWizard(_handler))
            {
                wizard.Title = "Configure the FinalBuilder Server web site";
                if (wizard.ShowDialog(this) != DialogResult.OK)
                    return;
                wizard.CommitChanges();
            }
            Run("create the web site", delegate
            {
                new WebSiteFileManager(_handler.Path).Extract();
                _handler.Create();
                Logger.Write(LogEntryType.Information, "Web site created at {0}.", _handler.GetUrl());
            });
            ShowWebConfiguration();
        }

        /// <summary>
        /// A changed path moves the site files there before the handler updates IIS.
        /// </summary>
        private void buttonUpdate_Click(object sender, EventArgs e)
        {
            Run("update the web site", delegate
            {
                // The path is captured before SaveValues because saving may change it. If it
                // changed, the files move from the old folder to the new one before the handler's
                // Update runs.
                string oldPath = _handler.Path;
                _editControl.SaveValues(_handler);
                if (!String.Equals(oldPath, _handler.Path))
                    new WebSiteFileManager(_handler.Path).Move(oldPath);
                _handler.Update();
                Logger.Write(LogEntryType.Information, "Web site updated.");
            });
            ShowWebConfiguration();
        }

        private void buttonRemove_Click(object sender, EventArgs e)
        {
            // Yes removes the site and then deletes its folder, No removes only the site, and
            // Cancel does nothing.
            DialogResult answer = MessageBox.Show(String.Format("Remove the FinalBuilder Server web site from IIS?\n\nYes also deletes its files in '{0}', No keeps them.", _handler.Path),
                "Remove Web Site", MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question);
            if (answer == DialogResult.Cancel)
                return;
            Run("remove the web site", delegate
            {
                _handler.Delete();
                if (answer == DialogResult.Yes)
                    new WebSiteFileManager(_handler.Path).Delete();
                Logger.Write(LogEntryType.Information, "Web site removed.");
            });
            ShowWebConfiguration();
        }

        private void buttonOpen_Click(object sender, EventArgs e)
        {
            // Process.Start on the URL passes it to the shell, which opens it in the default
            // browser.
            Run("open the web site", delegate { Process.Start(_handler.GetUrl()); });
        }
    }
}
