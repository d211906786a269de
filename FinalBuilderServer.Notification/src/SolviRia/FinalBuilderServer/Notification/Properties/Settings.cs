/*
 * Holds the notifier's per-user settings through ApplicationSettingsBase, which stores each value
 * under the string key used in its indexer, here the property's own name. Default is one
 * synchronized instance shared by the whole process. Setting a property or saving raises no
 * Changed of its own; only an explicit OnChanged call does, and listeners re-read the values then.
 */
using System;
using System.Configuration;
using FinalBuilderServer.Notification.Configuration;
using FinalBuilderServer.Notification.Extensions;

namespace SolviRia.FinalBuilderServer.Notification.Properties
{
    /// <summary>
    /// User settings of the notifier. Changed is raised by the options dialog once it has saved,
    /// so that polling, menus and the status window reload.
    /// </summary>
    internal sealed class Settings : ApplicationSettingsBase
    {
        /// <summary>
        /// Synchronized returns a wrapper that locks around settings access, so several threads can
        /// use Default at once.
        /// </summary>
        private static Settings defaultInstance = (Settings)Synchronized(new Settings());

        public static Settings Default
        {
            get { return defaultInstance; }
        }

        public event EventHandler Changed;

        internal void OnChanged()
        {
            if (Changed != null)
                Changed(this, EventArgs.Empty);
        }

        /// <summary>
        /// Serialized as XML, so ServerDescription and its members must be XML-serializable for the
        /// list to be saved and read back. User scope stores it separately for each Windows user.
        /// </summary>
        [UserScopedSetting, SettingsSerializeAs(SettingsSerializeAs.Xml)]
        public ServerDescription[] Servers
        {
            get { return (ServerDescription[])this["Servers"]; }
            set { this["Servers"] = value; }
        }

        /// <summary>
        /// The same XML rule applies to ExtensionInformation.
        /// </summary>
        [UserScopedSetting, SettingsSerializeAs(SettingsSerializeAs.Xml)]
        public ExtensionInformation[] Extensions
        {
            get { return (ExtensionInformation[])this["Extensions"]; }
            set { this["Extensions"] = value; }
        }

        /// <summary>
        /// When no user value is stored, the DefaultSettingValue string is converted to the
        /// property type; here it gives 10000.
        /// </summary>
        [UserScopedSetting, DefaultSettingValue("10000")]
        public int ServicePollInterval
        {
            get { return (int)this["ServicePollInterval"]; }
            set { this["ServicePollInterval"] = value; }
        }

        [UserScopedSetting, DefaultSettingValue("10000")]
        public int NotificationTimeout
        {
            get { return (int)this["NotificationTimeout"]; }
            set { this["NotificationTimeout"] = value; }
        }

        [UserScopedSetting, DefaultSettingValue("False")]
        public bool EnableLogging
        {
            get { return (bool)this["EnableLogging"]; }
            set { this["EnableLogging"] = value; }
        }

        [UserScopedSetting, DefaultSettingValue("True")]
        public bool UpdateRequired
        {
            get { return (bool)this["UpdateRequired"]; }
            set { this["UpdateRequired"] = value; }
        }

        /// <summary>
        /// Kept as a plain int; its meaning is set by the code that reads it.
        /// </summary>
        [UserScopedSetting, DefaultSettingValue("0")]
        public int CurrentGrouping
        {
            get { return (int)this["CurrentGrouping"]; }
            set { this["CurrentGrouping"] = value; }
        }

        /// <summary>
        /// Success and failure notifications are switched on and off separately, and both are on by
        /// default.
        /// </summary>
        [UserScopedSetting, DefaultSettingValue("True")]
        public bool EnableVisualSuccessNotification
        {
            get { return (bool)this["EnableVisualSuccessNotification"]; }
            set { this["EnableVisualSuccessNotification"] = value; }
        }

        [UserScopedSetting, DefaultSettingValue("True")]
        public bool EnableVisualFailureNotification
        {
            get { return (bool)this["EnableVisualFailureNotification"]; }
            set { this["EnableVisualFailureNotification"] = value; }
        }

        [UserScopedSetting, DefaultSettingValue("")]
        public string BuildFailureSound
        {
            get { return (string)this["BuildFailureSound"]; }
            set { this["BuildFailureSound"] = value; }
        }

        [UserScopedSetting, DefaultSettingValue("")]
        public string BuildSuccessfulSound
        {
            get { return (string)this["BuildSuccessfulSound"]; }
            set { this["BuildSuccessfulSound"] = value; }
        }
    }
}
