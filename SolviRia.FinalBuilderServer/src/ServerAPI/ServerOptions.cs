/*
 * The options are loaded and saved as one XML file. The constructor creates every section, so a
 * fresh object never has a null section. LoadOptions also fills in notification templates that are
 * not yet defined.
 */
using System;
using System.IO;
using SolviRia.FinalBuilderServer.Mail.Notifications;
using SolviRia.FinalBuilderServer.Management;

namespace SolviRia.FinalBuilderServer.ServerAPI
{
    /// <summary>
    /// The server-wide settings, kept in FBServerOptions.xml in the application data folder.
    /// </summary>
    [Serializable]
    public class ServerOptions
    {
        /// <summary>
        /// Static, so SaveOptions calls from any thread in the process write the file one at a
        /// time. Loading does not take this lock.
        /// </summary>
        private static readonly object _saveLock = new object();

        public ServerOptions()
        {
            Project = new GlobalProjectSettings();
            Mail = new MailSettings();
            Appearance = new AppearanceSettings();
            Global = new GlobalSettings();
            Notification = new ProjectNotificationSettings();
        }

        public GlobalProjectSettings Project { get; set; }
        public MailSettings Mail { get; set; }
        public AppearanceSettings Appearance { get; set; }
        public GlobalSettings Global { get; set; }
        public ProjectNotificationSettings Notification { get; set; }

        private static string OptionsFileLocation
        {
            get { return Path.Combine(ApplicationConfiguration.ApplicationDataPath, "FBServerOptions.xml"); }
        }

        /// <summary>
        /// Missing file gives the defaults; every notification type without a template gets the
        /// default one.
        /// </summary>
        public static ServerOptions LoadOptions()
        {
            // The file may be removed between this check and the read, in which case
            // deserialization is left to fail.
            ServerOptions options = File.Exists(OptionsFileLocation)
                ? SerializationHelper.DeserializeFromXml<ServerOptions>(OptionsFileLocation)
                : new ServerOptions();

            // Goes through every NotificationType except None. Only types with no template get the
            // default, so templates already defined are kept.
            foreach (NotificationType type in Enum.GetValues(typeof(NotificationType)))
            {
                // The template is named by the enum member's text, for example "None" for
                // NotificationType.None.
                if (type != NotificationType.None && !options.Notification.IsDefined(type))
                    options.Notification.ResetTemplate(type.ToString());
            }
            return options;
        }

        public static void SaveOptions(ServerOptions options)
        {
            lock (_saveLock)
            {
                // Writes every section, including encrypted passwords as they are stored.
                SerializationHelper.SerializeAsXml(OptionsFileLocation, options, true);
            }
        }
    }
}
