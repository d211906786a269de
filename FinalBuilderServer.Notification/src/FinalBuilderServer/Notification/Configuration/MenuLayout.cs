/*
 * Serializable set of three menu layouts: normal, hierarchical or filtered.
 */
#region

using System;

#endregion

namespace FinalBuilderServer.Notification.Configuration {
    [Serializable]
    public enum MenuLayout {
        Normal,
        Hierarchical,
        Filtered,
    }
}
