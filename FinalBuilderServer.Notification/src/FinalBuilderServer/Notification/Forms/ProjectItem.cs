using System.Windows.Forms;
using FinalBuilderServer.Notification.Service;

namespace FinalBuilderServer.Notification.Forms
{
    /// <summary>
    /// A row of the status list: the project, the server it came from and its list item.
    /// </summary>
    internal class ProjectItem
    {
        internal ProjectItem(ServiceProxy service, ProjectInformation project, ListViewItem listViewItem)
        {
            Service = service;
            Project = project;
            ListViewItem = listViewItem;
        }

        internal ServiceProxy Service { get; private set; }

        internal ProjectInformation Project { get; set; }

        internal ListViewItem ListViewItem { get; private set; }

        internal string ServerUrl
        {
            get { return Service.ServerUrl; }
        }
    }
}
