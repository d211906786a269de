using System;
using System.IO;
using Microsoft.Win32;
using Xunit;

namespace FinalBuilderServer.Tests.Configuration
{
    /// <summary>
    /// Points Mono's file registry and the IIS stand-in's file into a fresh folder, records IIS 7
    /// as installed, and makes sure of a display for the tests that build controls.
    /// </summary>
    public class ConfigurationFixture
    {
        public static readonly string Folder = Path.GetFullPath("ConfigurationData");

        public ConfigurationFixture()
        {
            if (Directory.Exists(Folder))
                Directory.Delete(Folder, true);
            Directory.CreateDirectory(Folder);
            Environment.SetEnvironmentVariable("MONO_REGISTRY_PATH", Path.Combine(Folder, "registry"));
            Environment.SetEnvironmentVariable("IIS_APPLICATIONHOST_CONFIG", Path.Combine(Folder, "applicationHost.config"));
            using (RegistryKey key = Registry.LocalMachine.CreateSubKey(@"Software\Microsoft\InetStp"))
            {
                key.SetValue("MajorVersion", 7);
                key.SetValue("MinorVersion", 0);
            }

            new Notifier.DisplayFixture();
        }
    }

    [CollectionDefinition("Configuration")]
    public class ConfigurationCollection : ICollectionFixture<ConfigurationFixture>
    {
    }
}
