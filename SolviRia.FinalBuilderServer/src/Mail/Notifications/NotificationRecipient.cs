using System;

namespace SolviRia.FinalBuilderServer.Mail.Notifications
{
    /// <summary>
    /// A user (by login) and the notification types, as flags, that the user receives.
    /// </summary>
    [Serializable]
    public class NotificationRecipient : ICloneable
    {
        public NotificationRecipient()
        {
        }

        public NotificationRecipient(string username, NotificationType type)
        {
            Username = username;
            Type = type;
        }

        public string Username { get; set; }
        public NotificationType Type { get; set; }

        public object Clone()
        {
            return new NotificationRecipient(Username, Type);
        }
    }
}
