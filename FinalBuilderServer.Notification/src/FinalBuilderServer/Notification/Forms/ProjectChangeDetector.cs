using System.Collections.Generic;
using FinalBuilderServer.Notification.Service;

namespace FinalBuilderServer.Notification.Forms
{
    /// <summary>
    /// Remembers each project's last status per server and reports the projects that have just
    /// turned to Success or Failure. A project's first sighting reports nothing.
    /// </summary>
    internal class ProjectChangeDetector
    {
        private readonly Dictionary<string, ProjectStatus> _statuses = new Dictionary<string, ProjectStatus>();

        internal List<NotificationQueueItem> Update(ServiceProxy service)
        {
            List<NotificationQueueItem> finished = new List<NotificationQueueItem>();
            foreach (ProjectInformation project in service.Projects.Values)
            {
                string key = service.ServiceUrl + "|" + project.Name;
                ProjectStatus previous;
                if (_statuses.TryGetValue(key, out previous) && previous != project.Status
                    && (project.Status == ProjectStatus.Success || project.Status == ProjectStatus.Failure))
                {
                    finished.Add(new NotificationQueueItem(service.ServerUrl, project));
                }
                _statuses[key] = project.Status;
            }
            return finished;
        }
    }
}
