/*
 * Shows one service's block of menu items: a grey loading item until the first Update, then either
 * an error label with a details item while the service is faulted, or the server URL link, a
 * separator and the entries drawn by a layout manager chosen from settings. It switches between
 * the error view and the normal view only when the state changes, clearing all of its items
 * through the ContextMenuManager each time. Once re-authentication has happened more than 15
 * times, a warning item is inserted after the URL item.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;

using FinalBuilderServer.Notification.Service;
using FinalBuilderServer.Notification.Properties;
using FinalBuilderServer.Notification.Forms.Menu.LayoutManagers;

namespace FinalBuilderServer.Notification.Forms.Menu
{
    internal class ContextMenuSection
    {
        private LayoutManager _layoutManager;
        private ContextMenuManager _menuManager;

        private ContextMenu _menu;

        /// <summary>
        /// True while the error pair is shown, so repeated faulted updates don't rebuild it.
        /// </summary>
        private Boolean _isDisplayingError;
        private Boolean _isLoaded;


        internal ContextMenuSection(ServiceProxy service, ContextMenu menu, int position)
        {
            _menu = menu;
            _menuManager = new ContextMenuManager(menu, position);

            ToolStripMenuItem loadingItem = new ToolStripMenuItem("Loading " + service.ServerUrl);
            loadingItem.ForeColor = SystemColors.GrayText;
            _menuManager.Add("LoadingItem", loadingItem);

            // The layout manager is made now but only runs once an Update finds the service not
            // faulted.
            _layoutManager = LayoutManager.Create(service, _menu, _menuManager);
        }

        internal void Update(ServiceProxy service)
        {
            
            // The loading item goes on the first Update, whether that update is faulted or not.
            if (!_isLoaded)
            {
                if (_menuManager.Contains("LoadingItem"))
                    _menuManager.Remove("LoadingItem");
                _isLoaded = true;
            }

			if (service.IsFaulted)
			{
                if (_isDisplayingError == false)
                {
                    // This also removes the anchor; the Add calls below recreate it at the
                    // section's original position.
                    _menuManager.RemoveAll();

                    ToolStripMenuItem errorItem = new ToolStripMenuItem(String.Format("Could not establish a connection with '{0}'.", service.ServerUrl));
                    errorItem.Image = Resources.Error;
                    ToolStripMenuItem errorMenuItem = new ToolStripMenuItem("More Details...");
                    errorMenuItem.Click += delegate { 
                        // Checked again at click time, so if the service has recovered by then, no
                        // dialog appears.
                        if (service.IsFaulted)
                            MessageBox.Show(String.Format("An error occured while communicating with the web service. {0}", service.Fault.Message), "Server Unavailable", MessageBoxButtons.OK, MessageBoxIcon.Error); 
                    };

                    _menuManager.Add("Section__ErrorLabel", errorItem);
                    _menuManager.Add("Section__ErrorDetailsLabel", errorMenuItem);
                    _isDisplayingError = true;
                }
			}
            else
            {
                if (_isDisplayingError)
                {
                    _menuManager.RemoveAll();
                    // The old manager's remembered lists describe items RemoveAll just took out; a
                    // fresh instance starts without them and adds everything again.
                    _layoutManager = LayoutManager.Create(service, _menu, _menuManager);
                    _isDisplayingError = false;
                }

                // Section__Url and Section__Top are added together before the layout runs, so
                // layout managers can place items after Section__Top.
                if (_menuManager.Contains("Section__Url") == false)
                {
                    ToolStripMenuItem urlItem = new ToolStripMenuItem(service.ServerUrl);
                    urlItem.ToolTipText = "Open " + service.ServerUrl;
                    urlItem.Click += delegate { WebSiteLinks.Open(service.ServerUrl, WebSiteLinks.Link.Status, null); };
                    _menuManager.Add("Section__Url", urlItem);
                    _menuManager.Add("Section__Top", new ToolStripSeparator());
                }

                _layoutManager.Update(service);
            }

            // True from a count of 16 upward; the item is added once and is added again after any
            // later RemoveAll if the count is still above 15.
            if (service.ReauthenticationCount > 0 && service.ReauthenticationCount > 15 && !_menuManager.Contains("Section__Connection_Warnings"))
            {
                ToolStripMenuItem connectionWarnings = new ToolStripMenuItem("Show Connection Warnings");
                connectionWarnings.Image = Resources.Error;
                connectionWarnings.Click += delegate
                    {
                        MessageBox.Show("The FinalBuilder Server notification application has had to re-authenticate with the web service more then 15 times.\r\n\r\n FinalBuilder Server users can only be logged in on one machine at a time, make sure that no other instances of the notification application are running on a different machine and no-one is attempting to login to the web interface from another machine.", "Authentication Warning", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    };
                // Placed directly below the server URL item.
                _menuManager.InsertAfter("Section__Connection_Warnings", connectionWarnings, _menuManager.Find("Section__Url"));
            }
        }
        /// <summary>
        /// Clears every item of the section and its anchor from the menu.
        /// </summary>
        internal void Remove()
        {
            _menuManager.RemoveAll();
        }
	}
}
