/*
 * Manages a virtual directory under an IIS 5.x web site through the IIS metabase and keeps its
 * site index, name and path in a registry key. The RegistryValue properties are loaded from that
 * key when the constructor finds all three values, written back after Create or Update, and
 * removed by Delete. Create, Update, Delete and GetUrl all use _webSiteIndex and Name, so these
 * must be set or loaded before calling them.
 */
using System;
using System.Collections.Generic;
using System.DirectoryServices;
using System.Runtime.InteropServices;
using Microsoft.Win32;

namespace FinalBuilderServer.Configuration.Web.Handlers
{
    [WizardWriter(typeof(IIS51WizardPageWriter))]
    [WebConfigurationHandler("IIS 5.1", IISVersion.IIS5, IISVersion.IIS51)]
    public class IIS51ConfigurationHandler : IWebConfigurationHandler
    {
        private int _webSiteIndex;
        private string _name;
        private string _path;

        /// <summary>
        /// Without a complete registry entry the fields stay at their defaults: index 0 and a null
        /// name and path.
        /// </summary>
        public IIS51ConfigurationHandler()
        {
            if (IsConfigured())
                LoadFromRegistry();
        }

        private void LoadFromRegistry()
        {
            // The constructor calls this only after IsConfigured has found the key with all three
            // values.
            using (RegistryKey key = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(@"SOFTWARE\RentaRel\FBServer7", true))
            {
                RegistryPersister persister = new RegistryPersister(key);
                persister.Read(this);
            }
        }

        [RegistryValue]
        public int WebSiteIndex
        {
            get { return _webSiteIndex; }
            set { _webSiteIndex = value; }
        }

        [RegistryValue]
        public string Name
        {
            get { return _name; }
            set { _name = value; }
        }

        [RegistryValue]
        public string Path
        {
            get { return _path; }
            set { _path = value; }
        }

        /// <summary>
        /// Always NewVirtualDirectory; assignments are ignored.
        /// </summary>
        public IISConfigurationType ConfigurationType
        {
            get { return IISConfigurationType.NewVirtualDirectory; }
            set
            {
            }
        }

        public Site[] GetSites()
        {
            List<Site> sites = new List<Site>();
            using (DirectoryEntry iis = new DirectoryEntry("IIS://localhost/W3SVC"))
            {
                foreach (DirectoryEntry web in iis.Children)
                {
                    // Only children of schema class IIsWebServer are treated as sites; each site's
                    // node name is its numeric index and ServerComment supplies the display name,
                    // or null if it is absent.
                    if (String.Equals(web.SchemaClassName, "IIsWebServer", StringComparison.InvariantCultureIgnoreCase))
                    {
                        // Convert.ToInt32 throws FormatException for a site node whose name is not
                        // numeric.
                        Site webSite = new Site(Convert.ToInt32(web.Name), web.Properties["servercomment"].Value as string);
                        sites.Add(webSite);
                    }
                }
            }
            return sites.ToArray();
        }

        public void Create()
        {
            try
            {
                using (DirectoryEntry iis = new DirectoryEntry(String.Format("IIS://localhost/W3SVC/{0}/ROOT", _webSiteIndex)))
                using (DirectoryEntry vdir = (DirectoryEntry)iis.Invoke("Create", "IIsWebVirtualDir", Name))
                {
                    vdir.InvokeSet("Path", Path);
                    vdir.InvokeSet("AppFriendlyName", Name);
                    vdir.InvokeSet("DefaultDoc", "Default.aspx");
                    // AppCreate with true makes the directory an in-process application; both
                    // entries are committed before disposal.
                    vdir.Invoke("AppCreate", true);
                    vdir.CommitChanges();
                    iis.CommitChanges();
                }
            }
            catch (COMException ex)
            {
                throw new ApplicationException(String.Format("Could not create the new virtual directory under the default web site. {0}", ex.Message));
            }

            // Reached only when the metabase changes succeeded, so the registry does not record a
            // directory whose creation threw.
            using (RegistryKey key = Microsoft.Win32.Registry.LocalMachine.CreateSubKey(@"SOFTWARE\RentaRel\FBServer7"))
            {
                if (key != null)
                {
                    RegistryPersister persister = new RegistryPersister(key);
                    persister.Write(this);
                }
            }
        }

        public bool IsConfigured()
        {
            using (RegistryKey key = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(@"SOFTWARE\RentaRel\FBServer7", true))
            {
                if (key != null)
                {
                    // All three values must be present; if any one is missing, the handler counts
                    // as unconfigured.
                    if (key.GetValue("WebSiteIndex", null) == null)
                        return false;
                    if (key.GetValue("Name", null) == null)
                        return false;
                    if (key.GetValue("Path", null) == null)
                        return false;

                    return true;
                }
            }

            return false;
        }

        public void Delete()
        {
            try
            {
                using (DirectoryEntry iis = new DirectoryEntry(String.Format("IIS://localhost/W3SVC/{0}/ROOT", _webSiteIndex)))
                {
                    iis.Invoke("Delete", "IIsWebVirtualDir", Name);
                    iis.CommitChanges();
                }
            }
            catch
            {
                // On any failure the user is asked: No returns with the registry entries
                // untouched, and Yes falls through to remove them.
                if (System.Windows.Forms.MessageBox.Show("Could not delete the virtual directory from IIS, would you like to remove the entries from the registry anyway?",
                    "Delete Virtual Directory",
                    System.Windows.Forms.MessageBoxButtons.YesNo,
                    System.Windows.Forms.MessageBoxIcon.Question) != System.Windows.Forms.DialogResult.Yes)
                {
                    return;
                }
            }

            using (RegistryKey key = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(@"SOFTWARE\RentaRel\FBServer7", true))
            {
                RegistryPersister persister = new RegistryPersister(key);
                persister.DeleteAll(this);
            }
        }

        public void Update()
        {
            // The existing directory is looked up by Name, so only its physical Path can be
            // changed this way.
            using (DirectoryEntry iis = new DirectoryEntry(String.Format("IIS://localhost/W3SVC/{0}/ROOT", _webSiteIndex)))
            using (DirectoryEntry vdir = (DirectoryEntry)iis.Invoke("GetObject", "IIsWebVirtualDir", Name))
            {
                vdir.Properties["Path"].Value = Path;
                vdir.CommitChanges();
                iis.CommitChanges();
            }

            // After the metabase commit, the registry is rewritten with all three properties.
            using (RegistryKey key = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(@"SOFTWARE\RentaRel\FBServer7", true))
            {
                RegistryPersister persister = new RegistryPersister(key);
                persister.Write(this);
            }
        }

        public string GetUrl()
        {
            string hostname = Utilities.GetMachineDomainName();
            string port;
            using (DirectoryEntry iis = new DirectoryEntry(String.Format("IIS://localhost/W3SVC/{0}", _webSiteIndex)))
            {
                // The port comes from the site's ServerBindings, e.g. ":8080:" gives 8080; the
                // host part of the URL comes from the machine name.
                string binding = iis.Properties["ServerBindings"].Value as string;
                string portHostname, portIp;
                Utilities.ReadServerBindings(binding, out portIp, out port, out portHostname);
            }

            if (String.IsNullOrEmpty(Name))
                return String.Format("http://{0}:{1}/Default.aspx", hostname, port);
            else
                return String.Format("http://{0}:{1}/{2}/Default.aspx", hostname, port, Name);
        }
    }
}
