/*
 * Base for the strategies that fill a section's items for one service; subclasses implement Update
 * and share the menu, its ContextMenuManager and the key helpers. Create picks the subclass from
 * the configured server whose WebSiteUrl equals the service's ServerUrl.
 */
using System;

using FinalBuilderServer.Notification.Service;
using FinalBuilderServer.Notification.Forms.Menu;
using FinalBuilderServer.Notification.Forms.Menu.LayoutManagers;
using FinalBuilderServer.Notification.Properties;
using FinalBuilderServer.Notification.Configuration;

using Settings = SolviRia.FinalBuilderServer.Notification.Properties.Settings;

namespace FinalBuilderServer.Notification.Forms.Menu.LayoutManagers
{
    abstract class LayoutManager
    {
        protected ContextMenuManager _menuManager;
        protected ContextMenu _menu;

        internal abstract void Update(ServiceProxy service);

        internal LayoutManager(ContextMenu menu, ContextMenuManager menuManager)
        {
            _menu = menu;
            _menuManager = menuManager;
        }

        /// <summary>
        /// The prefixes keep a group and a project with the same name apart: "Tools" gives
        /// Group__Tools and Project__Tools.
        /// </summary>
        protected string GetGroupKey(String group)
        {
            return String.Format("Group__{0}", group);
        }

        protected virtual string GetProjectKey(String project)
        {
            return String.Format("Project__{0}", project);
        }

        internal static LayoutManager Create(ServiceProxy service, ContextMenu menu, ContextMenuManager menuManager)
        {
            // The first configured server with a matching WebSiteUrl wins.
            ServerDescription server = Array.Find<ServerDescription>(Settings.Default.Servers, delegate(ServerDescription s) { return String.Equals(s.WebSiteUrl, service.ServerUrl); });
            if (server != null)
            {
                switch (server.MenuLayout)
                {
                    case MenuLayout.Hierarchical:
                        return new HierarchicalLayoutManager(menu, menuManager);
                    case MenuLayout.Filtered:
                        return new FilteredLayoutManager(menu, menuManager, server);
                    // Any other MenuLayout value gets the flat layout.
                    default:
                        return new NormalLayoutManager(menu, menuManager);
                }
            }
            // Reached when no configured server matches the service.
            throw new ApplicationException("The settings for the service could not be found.");
        }
    }
}
