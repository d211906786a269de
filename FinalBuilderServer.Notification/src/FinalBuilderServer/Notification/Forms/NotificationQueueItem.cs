/*
 * Holds a server URL together with one project's information, set in the constructor and
 * changeable through the public setters.
 */
using FinalBuilderServer.Notification.Service;

namespace FinalBuilderServer.Notification.Forms
{
	public class NotificationQueueItem
	{
		public string ServerURL { get; set; }
		public ProjectInformation Project { get; set; }

		public NotificationQueueItem(string serverURL, ProjectInformation project)
		{
			ServerURL = serverURL;
			Project = project;
		}
	}
}
