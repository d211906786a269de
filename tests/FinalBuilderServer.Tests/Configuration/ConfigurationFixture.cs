using System;
using System.Diagnostics;
using System.IO;
using Microsoft.Win32;
using Xunit;

namespace FinalBuilderServer.Tests.Configuration
{
    /// <summary>
    /// Points Mono's file registry and the IIS stand-in's file into a fresh folder, records IIS 7
    /// as installed, and, with no display set, starts Xvfb for the tests that build controls.
    /// </summary>
    public class ConfigurationFixture : IDisposable
    {
        public static readonly string Folder = Path.GetFullPath("ConfigurationData");
        private Process _xvfb;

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

            if (Environment.OSVersion.Platform == PlatformID.Unix && String.IsNullOrEmpty(Environment.GetEnvironmentVariable("DISPLAY")))
            {
                _xvfb = Process.Start(new ProcessStartInfo("Xvfb", "-displayfd 1 -nolisten tcp") { UseShellExecute = false, RedirectStandardOutput = true });
                Environment.SetEnvironmentVariable("DISPLAY", ":" + _xvfb.StandardOutput.ReadLine());
            }
        }

        public void Dispose()
        {
            if (_xvfb != null)
            {
                _xvfb.Kill();
                _xvfb.Dispose();
            }
        }
    }

    [CollectionDefinition("Configuration")]
    public class ConfigurationCollection : ICollectionFixture<ConfigurationFixture>
    {
    }
}
