using System;
using SolviRia.FinalBuilderServer.Management;

namespace SolviRia.FinalBuilderServer.ServerAPI
{
    /// <summary>
    /// Settings for all projects: concurrency limit, default polling interval (ms), and the user
    /// builds run as when a project names none. The password is stored encrypted.
    /// </summary>
    [Serializable]
    public class GlobalProjectSettings
    {
        public GlobalProjectSettings()
        {
            DefaultPollingInterval = ApplicationConfiguration.PollingInterval;
        }

        [field: NonSerialized]
        public event EventHandler SettingsUpdated;

        public int ConcurrentBuilds { get; set; }
        public int DefaultPollingInterval { get; set; }
        public string ImpersonationUsername { get; set; }
        public string ImpersonationPassword { get; set; }
        public bool HideLogFromAnonymousUsers { get; set; }

        public void SetPassword(string password)
        {
            ImpersonationPassword = EncryptionHelper.EncryptString(password);
        }

        /// <summary>
        /// An empty password in the new settings keeps the stored one.
        /// </summary>
        public void Update(GlobalProjectSettings settings)
        {
            ConcurrentBuilds = settings.ConcurrentBuilds;
            DefaultPollingInterval = settings.DefaultPollingInterval;
            ImpersonationUsername = settings.ImpersonationUsername;
            if (!String.IsNullOrEmpty(settings.ImpersonationPassword))
                ImpersonationPassword = settings.ImpersonationPassword;
            HideLogFromAnonymousUsers = settings.HideLogFromAnonymousUsers;

            if (SettingsUpdated != null)
                SettingsUpdated(this, EventArgs.Empty);
        }
    }
}
