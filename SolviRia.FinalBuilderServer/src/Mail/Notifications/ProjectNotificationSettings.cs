using System;
using System.Collections.Generic;
using SolviRia.FinalBuilderServer.Build.Resources;

namespace SolviRia.FinalBuilderServer.Mail.Notifications
{
    /// <summary>
    /// Mail templates named after their <see cref="NotificationType"/>. The server's copy holds one
    /// for every type; a project's copy holds only those it overrides.
    /// </summary>
    [Serializable]
    public class ProjectNotificationSettings : ICloneable
    {
        /// <summary>
        /// The part of the NotificationTemplates resource names for each type.
        /// </summary>
        private static readonly Dictionary<NotificationType, string> _resourceNames = new Dictionary<NotificationType, string>
        {
            { NotificationType.Success, "Success" },
            { NotificationType.Failure, "Failure" },
            { NotificationType.StartedManual, "Start_Manual" },
            { NotificationType.StartedAuto, "Start_Auto" },
            { NotificationType.Stopped, "Stop" },
            { NotificationType.BuildError, "Error" },
            { NotificationType.BuildEdit, "Edit" },
            { NotificationType.TimeOut, "Timeout" },
            { NotificationType.ResponsibleForBuild, "ResponsibleForBuild" }
        };

        public ProjectNotificationSettings()
        {
            Templates = new List<MailTemplate>();
        }

        public List<MailTemplate> Templates { get; set; }

        /// <summary>
        /// Returns null when no template of that type is defined.
        /// </summary>
        public MailTemplate GetTemplate(NotificationType type)
        {
            return Templates.Find(t => (NotificationType)Enum.Parse(typeof(NotificationType), t.Name) == type);
        }

        public bool IsDefined(NotificationType type)
        {
            return GetTemplate(type) != null;
        }

        public void RemoveTemplate(string templateName)
        {
            Templates.RemoveAll(t => t.Name == templateName);
        }

        /// <summary>
        /// Puts the built-in subject and body back, in place of any existing template of that name.
        /// </summary>
        public void ResetTemplate(string templateName)
        {
            string resourceName = "Notification_" + _resourceNames[(NotificationType)Enum.Parse(typeof(NotificationType), templateName)];
            MailTemplate template = new MailTemplate(templateName,
                NotificationTemplates.ResourceManager.GetString(resourceName + "_Subject", NotificationTemplates.Culture),
                NotificationTemplates.ResourceManager.GetString(resourceName + "_Body", NotificationTemplates.Culture));

            int index = Templates.FindIndex(t => t.Name == templateName);
            if (index < 0)
                Templates.Add(template);
            else
                Templates[index] = template;
        }

        public object Clone()
        {
            ProjectNotificationSettings clone = new ProjectNotificationSettings();
            foreach (MailTemplate template in Templates)
                clone.Templates.Add((MailTemplate)template.Clone());
            return clone;
        }
    }
}
