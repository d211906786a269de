/*
 * Holds a project's notification recipients, keyed by login, and answers which of them want a
 * given kind of notice. NotificationType values are treated as bit flags: a recipient matches only
 * when every requested bit is also set in its own Type.
 */
using System;
using System.Xml.Serialization;
using System.Collections.Generic;
using SolviRia.FinalBuilderServer.Mail.Notifications;

namespace SolviRia.FinalBuilderServer.ServerAPI
{
    [Serializable]
    public class ProjectNotificationDef : ICloneable
    {
        #region Constructor
        public ProjectNotificationDef()
        {
            Recipients = new NotificationRecipientCollection();
        }

        public NotificationRecipientCollection Recipients { get; set; }


        public bool ShouldNotify(string LoginID, NotificationType Type)
        {
            // The key check comes first, so an unknown login gives false before the indexer is
            // used. For example, flags 0b011 match a request of 0b001 but not 0b101.
            return Recipients.Contains(LoginID) && ((Recipients[LoginID].Type & Type) == Type);
        }

        public List<NotificationRecipient> GetRecipients(NotificationType Type)
        {
            var result = new List<NotificationRecipient>();
            foreach (NotificationRecipient recip in Recipients)
            {
                if ((recip.Type & Type) == Type)
                {
                    result.Add(recip);
                }
            }
            return result;
        }

        #region ICloneable Members

        public object Clone()
        {
            // The copy starts with its own empty collection and receives each recipient's Clone
            // result. Adding or removing recipients on the copy therefore leaves this list
            // unchanged.
            var clone = new ProjectNotificationDef();
            foreach (NotificationRecipient recip in Recipients)
            {
                clone.Recipients.Add((NotificationRecipient)recip.Clone());
            }

            return clone;
        }

        #endregion

        #endregion
    }

}
