/*
 * Saves a remote management host through ManagementControl, checks that it lands in every file of
 * ManagementConfiguration.ConfigurationFiles, and checks that a newly made control reads it back.
 * The finally block puts back the first config file and removes the registry value, because other
 * classes in the same collection share the fixture's registry and folder.
 */
using System;
using System.IO;
using System.Windows.Forms;
using FinalBuilderServer.Configuration.Remoting;
using FinalBuilderServer.Configuration.Web;
using Microsoft.Win32;
using Xunit;

namespace FinalBuilderServer.Tests.Configuration
{
    /// <summary>
    /// xUnit runs the classes of one collection one after another, so no other test sees the
    /// registry value while it is set here.
    /// </summary>
    [Collection("Configuration")]
    public class ManagementAndServicesTests
    {
        /// <summary>
        /// Save on the tab writes the host into the build service's config, which the tool's build
        /// places beside it, and into the Web.config of a site extracted from the build's Site.zip;
        /// the tab shows it again when made anew.
        /// </summary>
        [Fact]
        public void ManagementHostIsWrittenToBothConfigFilesAndReadBack()
        {
            string site = Path.Combine(ConfigurationFixture.Folder, "hostsite");
            new WebSiteFileManager(site).Extract();
            using (RegistryKey key = Registry.LocalMachine.CreateSubKey(@"SOFTWARE\RentaRel\FBServer7"))
                key.SetValue("Path", site);
            string[] files = ManagementConfiguration.ConfigurationFiles;
            // This lookup works only when the base folder contains that exact segment with "/"
            // separators. The same subfolders under the configuration project's folder are then
            // checked.
            string tool = AppDomain.CurrentDomain.BaseDirectory.Replace("tests/FinalBuilderServer.Tests", "FinalBuilderServer.Configuration");
            Assert.True(File.Exists(Path.Combine(tool, Path.GetFileName(files[0]))), "beside the tool as built: " + files[0]);
            // The file is read before the control writes anything, so the finally block can
            // restore its exact text.
            string buildServiceConfig = File.ReadAllText(files[0]);
            try
            {
                using (ManagementControl control = new ManagementControl())
                {
                    ((RadioButton)control.Controls.Find("radioButtonManagementUseRemote", true)[0]).Checked = true;
                    control.Controls.Find("textBoxRemoteHostname", true)[0].Text = "buildhost";
                    control.Save();
                }

                Assert.All(files, f => Assert.Contains("<add key=\"ManagementServiceHostName\" value=\"buildhost\" />", File.ReadAllText(f)));
                using (ManagementControl control = new ManagementControl())
                    Assert.Equal("buildhost", control.Controls.Find("textBoxRemoteHostname", true)[0].Text);
            }
            finally
            {
                File.WriteAllText(files[0], buildServiceConfig);
                using (RegistryKey key = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\RentaRel\FBServer7", true))
                    key.DeleteValue("Path");
            }
        }
    }
}
