using System.IO;
using System.Linq;
using FinalBuilderServer.Configuration.Remoting;
using Microsoft.Win32;
using Xunit;

namespace FinalBuilderServer.Tests.Configuration
{
    [Collection("Configuration")]
    public class ManagementAndServicesTests
    {
        /// <summary>Both the build service's config file and the configured site's web.config get the host.</summary>
        [Fact]
        public void ManagementHostIsWrittenToBothConfigFilesAndReadBack()
        {
            string site = Path.Combine(ConfigurationFixture.Folder, "hostsite");
            Directory.CreateDirectory(site);
            using (RegistryKey key = Registry.LocalMachine.CreateSubKey(@"SOFTWARE\RentaRel\FBServer7"))
                key.SetValue("Path", site);
            string[] files = ManagementConfiguration.ConfigurationFiles;
            File.WriteAllText(files[0], "<configuration><appSettings><add key=\"ManagementServiceHostName\" value=\"localhost\" /></appSettings></configuration>");
            File.WriteAllText(files[1], "<configuration><system.web /></configuration>");
            try
            {
                ManagementConfiguration configuration = new ManagementConfiguration();
                Assert.Equal("localhost", configuration.Hostname);
                configuration.Hostname = "buildhost";
                configuration.Save();

                Assert.Equal("buildhost", new ManagementConfiguration().Hostname);
                Assert.Equal(2, files.Count(f => File.ReadAllText(f).Contains("<add key=\"ManagementServiceHostName\" value=\"buildhost\" />")));
            }
            finally
            {
                File.Delete(files[0]);
                using (RegistryKey key = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\RentaRel\FBServer7", true))
                    key.DeleteValue("Path");
            }
        }
    }
}
