/*
 * Drives the web configuration handler as the main window does. The factory builds a handler and
 * its wizard, the wizard data is committed, and then Create, Update and Delete change the IIS
 * configuration that ConfigurationFixture points IIS_APPLICATIONHOST_CONFIG at. Each result is
 * read through a fresh ServerManager, so it shows what the handler committed. The last two tests
 * call a wizard page's ValidateValues directly.
 */
using System;
using System.Collections.Generic;
using System.IO;
using FinalBuilderServer.Configuration.Web;
using FinalBuilderServer.Configuration.Web.Handlers;
using Microsoft.Web.Administration;
using Xunit;

namespace FinalBuilderServer.Tests.Configuration
{
    /// <summary>The IIS 7 handler as the main window drives it: wizard data, Site.zip, Create, Update, Delete.</summary>
    [Collection("Configuration")]
    public class WebConfigurationTests
    {
        /// <summary>
        /// Arguments alternate key and value. An odd count throws on the missing value, and a
        /// non-string key fails the cast. The returned handler is used after its wizard has been
        /// disposed.
        /// </summary>
        private static IWebConfigurationHandler RunWizard(params object[] keysAndValues)
        {
            IWebConfigurationHandler handler = WebConfigurationFactory.CreateHandler();
            using (IISConfigurationWizardDialog wizard = WebConfigurationFactory.CreateWizard(handler))
            {
                for (int i = 0; i < keysAndValues.Length; i += 2)
                    wizard.Data.SetValue((string)keysAndValues[i], keysAndValues[i + 1]);
                wizard.CommitChanges();
            }
            return handler;
        }

        private static VirtualDirectory SiteRoot(string site)
        {
            // Takes the first application and its first virtual directory. A new ServerManager is
            // made on each call, so the result is never a state read before the handler's last
            // change.
            return new ServerManager().Sites[site].Applications[0].VirtualDirectories[0];
        }

        [Fact]
        public void NewWebSiteIsCreatedWithTheSiteFilesThenMovedAndDeleted()
        {
            string path = Path.Combine(ConfigurationFixture.Folder, "site");
            IWebConfigurationHandler handler = RunWizard("ConfigurationType", IISConfigurationType.NewWebSite, "Name", "FBServer7", "Port", 8080m, "Path", path);
            // With IIS 7 recorded by the fixture, the factory is expected to pick the IIS 7
            // handler.
            Assert.Equal("IIS7ConfigurationHandler", handler.GetType().Name);

            // The site files must be in handler.Path before Create, so the existence checks below
            // find them.
            new WebSiteFileManager(handler.Path).Extract();
            handler.Create();
            Assert.True(handler.IsConfigured());
            Assert.All(new[] { "Default.aspx", "Web.config", "bin/SolviRia.FinalBuilderServer.Web.dll" }, f => Assert.True(File.Exists(Path.Combine(path, f)), f));
            Assert.Equal(path, SiteRoot("FBServer7").PhysicalPath);
            Assert.Equal(String.Format("http://{0}:8080/Default.aspx", Environment.MachineName), handler.GetUrl());

            // To move the site, handler.Path is set to the new folder (for example ".../site2"),
            // the files are moved there from the old folder, and Update repoints the site's root.
            handler.Path = path + "2";
            new WebSiteFileManager(handler.Path).Move(path);
            handler.Update();
            Assert.Equal(path + "2", SiteRoot("FBServer7").PhysicalPath);

            handler.Delete();
            Assert.Null(new ServerManager().Sites["FBServer7"]);
            Assert.False(handler.IsConfigured());
        }

        [Fact]
        public void ApplicationIsAddedToAnExistingSiteAndRemovedAlone()
        {
            string path = Path.Combine(ConfigurationFixture.Folder, "app");
            IWebConfigurationHandler handler = RunWizard("ConfigurationType", IISConfigurationType.NewApplication, "Name", "FBServer7", "Path", path,
                "Site", new FinalBuilderServer.Configuration.Site(1, "Default Web Site"));

            handler.Create();
            // The application is keyed by its name with a leading slash under the existing site.
            Assert.Equal(path, new ServerManager().Sites["Default Web Site"].Applications["/FBServer7"].VirtualDirectories[0].PhysicalPath);
            Assert.Equal(String.Format("http://{0}:80/FBServer7/Default.aspx", Environment.MachineName), handler.GetUrl());

            handler.Delete();
            Assert.Null(new ServerManager().Sites["Default Web Site"].Applications["/FBServer7"]);
            // Deleting the application leaves its parent site in place.
            Assert.NotNull(new ServerManager().Sites["Default Web Site"]);
        }

        [Fact]
        public void ApplicationWhoseSiteIsGoneStillGivesItsUrl()
        {
            // No site of this name is created anywhere in these tests, yet a URL on port 80 is
            // still expected.
            IWebConfigurationHandler handler = RunWizard("ConfigurationType", IISConfigurationType.NewApplication, "Name", "FBServer7", "Path", Path.Combine(ConfigurationFixture.Folder, "gone"),
                "Site", new FinalBuilderServer.Configuration.Site(2, "Removed Web Site"));
            Assert.Equal(String.Format("http://{0}:80/FBServer7/Default.aspx", Environment.MachineName), handler.GetUrl());
        }

        [Fact]
        public void NewWebSitePageRequiresAName()
        {
            using (IIS7WizardPageCreateNewWebSite page = new IIS7WizardPageCreateNewWebSite())
            {
                page.Controls["textBoxName"].Text = String.Empty;
                List<string> errors = new List<string>();
                page.ValidateValues(errors);
                // An empty name yields exactly this one message.
                Assert.Equal(new[] { "A name to give the new web site must be provided." }, errors);
            }
        }

        [Fact]
        public void NewApplicationPageRequiresASite()
        {
            using (IIS7WizardPageCreateNewApplication page = new IIS7WizardPageCreateNewApplication())
            {
                List<string> errors = new List<string>();
                // A new page has no site selected, so validation yields only the site message.
                page.ValidateValues(errors);
                Assert.Equal(new[] { "You must select the existing web site to create the new application under." }, errors);
            }
        }
    }
}
