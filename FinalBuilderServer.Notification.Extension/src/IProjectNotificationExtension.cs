/*
 * Declares an attribute carrying a name and description, plus an interface with separate callbacks
 * for project success and failure.
 */
namespace FinalBuilderServer.Notification.Extension
{
	using System;
		
	public class ExtensionDescriptionAttribute : Attribute
	{
		public string Name {get; set;}

		public string Description { get; set;}

		public ExtensionDescriptionAttribute(string name, string description)
		{
			Name = name;
			Description = description;
		}
	}
	
	public interface IProjectNotificationExtension
	{
		/// <summary>
		/// Both callbacks receive only the server URL and project name.
		/// </summary>
		void OnProjectSucceeded(string serverURL, string projectName);
		void OnProjectFailed(string serverURL, string projectName);
	}
}
