/*
 * Starts the management engine in process for the test run. The constructor writes the test port
 * into the configuration file, wipes and recreates the application data folder, then initialises
 * and starts ManagementMain; Dispose stops it. Use and Login are static helpers that the test
 * classes call to reach the services on the configured host and port. The Services collection
 * shares one BuildServiceFixture across every class marked with it.
 */
using System;
using System.Configuration;
using System.IO;
using SolviRia.FinalBuilderServer;
using SolviRia.FinalBuilderServer.Management;
using SolviRia.FinalBuilderServer.Management.Authentication;
using SolviRia.FinalBuilderServer.Management.Remoting;
using Xunit;

namespace FinalBuilderServer.Tests
{
    /// <summary>
    /// Starts the management engine as 003 does (ManagementMain), on the port in App.config,
    /// with an empty data folder.
    /// </summary>
    public class ManagementFixture : IDisposable
    {
        /// <summary>Moves every test port (59120 and up) so several checkouts can test at once.</summary>
        public static readonly int PortOffset = int.Parse(Environment.GetEnvironmentVariable("FBS_TEST_PORT_OFFSET") ?? "0");

        public ManagementFixture()
        {
            // Opens the test assembly's own configuration file, so the port change is saved to
            // disk and not only held in memory.
            var file = new ExeConfigurationFileMap { ExeConfigFilename = AppDomain.CurrentDomain.SetupInformation.ConfigurationFile };
            System.Configuration.Configuration config = ConfigurationManager.OpenMappedExeConfiguration(file, ConfigurationUserLevel.None);
            // With no offset the port is 59120; an offset of 3 gives 59123.
            config.AppSettings.Settings["ManagementServicePort"].Value = (59120 + PortOffset).ToString();
            config.Save();
            // Without the refresh, ConfigurationManager would keep returning the cached
            // appSettings that were read before the save.
            ConfigurationManager.RefreshSection("appSettings");
            // Deleting first means each run starts from an empty data folder, with nothing left
            // over from an earlier run.
            if (Directory.Exists(ApplicationConfiguration.ApplicationDataPath))
                Directory.Delete(ApplicationConfiguration.ApplicationDataPath, true);
            Directory.CreateDirectory(ApplicationConfiguration.ApplicationDataPath);
            ManagementMain.Initialize();
            ManagementMain.Start();
        }

        public static void Use<T>(Action<T> action) where T : class
        {
            ServiceDirectory.Use(action, ApplicationConfiguration.ManagementServiceHostName, ApplicationConfiguration.ManagementServicePort);
        }

        public static string Login(string user, string password)
        {
            string token = null;
            // The token is captured inside the callback because Use returns nothing.
            Use<IAuthenticationService>(s => token = s.Authenticate(new MachineIdentifier("127.0.0.1"), user, password, new MachineIdentifier()));
            return token;
        }

        public virtual void Dispose()
        {
            ManagementMain.Stop();
        }
    }

    [CollectionDefinition("Services")]
    public class ServicesCollection : ICollectionFixture<BuildServiceFixture>
    {
    }
}
