/*
 * Lists a fixed set of two Windows services with their current state and runs start, stop or
 * restart on the selected rows through ServiceHelper. Each row's first column holds the service
 * name, and that name is what every action receives. After any action the whole list is rebuilt
 * from the service manager.
 */
using System;
using System.Windows.Forms;
using FinalBuilderServer.Configuration.Logging;

namespace FinalBuilderServer.Configuration.Services
{
    /// <summary>
    /// Lists the server's Windows services with their state and starts, stops or restarts the
    /// selected ones through ServiceHelper.
    /// </summary>
    public class ServicesControl : UserControl
    {
        /// <summary>
        /// Name is both the first column of the row and the string handed to ServiceHelper for
        /// status and control.
        /// </summary>
        private static readonly Service[] Services = new Service[]
        {
            new Service { Name = "FinalBuilder Server 7 Build Service", Description = "Runs the build projects when their triggers fire." },
            new Service { Name = "FinalBuilder Server 7 Management Service", Description = "Holds the users, roles, profiles and licences." }
        };

        private ListView listViewServices = new ListView();

        public ServicesControl()
        {
            listViewServices.Dock = DockStyle.Fill;
            listViewServices.View = View.Details;
            listViewServices.FullRowSelect = true;
            listViewServices.HideSelection = false;
            listViewServices.Columns.Add("Service", 260);
            listViewServices.Columns.Add("Status", 90);
            listViewServices.Columns.Add("Description", 280);

            FlowLayoutPanel panelButtons = new FlowLayoutPanel();
            panelButtons.Dock = DockStyle.Bottom;
            panelButtons.Height = 32;
            AddButton(panelButtons, "Start", delegate { RunOnSelected(ServiceHelper.Start); });
            AddButton(panelButtons, "Stop", delegate { RunOnSelected(ServiceHelper.Stop); });
            AddButton(panelButtons, "Restart", delegate { RunOnSelected(ServiceHelper.Restart); });
            AddButton(panelButtons, "Refresh", delegate { RefreshServices(); });

            Controls.Add(listViewServices);
            Controls.Add(panelButtons);
            RefreshServices();
        }

        /// <summary>
        /// Unlike the main form's helper, this one does not return the button, since none of these
        /// buttons is changed after creation.
        /// </summary>
        private static void AddButton(FlowLayoutPanel panel, string text, EventHandler click)
        {
            Button button = new Button();
            button.Text = text;
            button.Click += click;
            panel.Controls.Add(button);
        }

        private void RunOnSelected(Action<string> action)
        {
            // A failure on one service is logged and the loop moves on, so the other selected
            // services are still acted on.
            foreach (ListViewItem item in listViewServices.SelectedItems)
            {
                try
                {
                    action(item.Text);
                }
                catch (Exception ex)
                {
                    Logger.Write(LogEntryType.Error, "{0}: {1}", item.Text, ex.Message);
                }
            }
            // Refreshing rebuilds every row, so the selection is cleared after each action.
            RefreshServices();
        }

        private void RefreshServices()
        {
            listViewServices.Items.Clear();
            foreach (Service service in Services)
                listViewServices.Items.Add(new ListViewItem(new string[] { service.Name, GetStatus(service.Name), service.Description }));
        }

        private static string GetStatus(string name)
        {
            try
            {
                // A service that is not installed shows "Not installed". An error from the service
                // manager is logged as a warning and shown as "Unknown" instead of stopping the
                // refresh.
                return ServiceHelper.Exists(name) ? ServiceHelper.GetStatus(name).ToString() : "Not installed";
            }
            catch (Exception ex)
            {
                Logger.Write(LogEntryType.Warning, "The state of {0} could not be read from the service manager: {1}", name, ex.Message);
                return "Unknown";
            }
        }
    }
}
