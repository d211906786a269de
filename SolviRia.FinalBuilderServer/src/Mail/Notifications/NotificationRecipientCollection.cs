/*
 * Holds notification recipients so each can be looked up or removed by its Username, with one
 * recipient per Username.
 */
using System;
using System.Collections.ObjectModel;

namespace SolviRia.FinalBuilderServer.Mail.Notifications
{
    /// <summary>
    /// Recipients keyed by login.
    /// </summary>
    [Serializable]
    public class NotificationRecipientCollection : KeyedCollection<string, NotificationRecipient>
    {
        protected override string GetKeyForItem(NotificationRecipient item)
        {
            // A second recipient with the same Username makes the add throw ArgumentException.
            return item.Username;
        }
    }
}
