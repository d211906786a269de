/*
 * Creates, updates, removes and locates an IIS 6 web site or virtual directory by calling the IIS
 * metabase through DirectoryServices, and keeps the chosen settings under one HKLM registry key.
 * The properties marked RegistryValue are the shared state: the constructor reloads them from the
 * registry when a complete configuration is stored, and Create and Update write them back after
 * changing IIS. ConfigurationType picks the branch in Create, Delete, Update and GetUrl, and the
 * site index from Create is the value later calls use to find the same IIS objects.
 */
using System;
using System.Collections.Generic;
using Microsoft.Win32;
using System.DirectoryServices;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using FinalBuilderServer.Configuration.Wizard;

namespace FinalBuilderServer.Configuration.Web.Handlers
{
    [WebConfigurationHandler("IIS 6", IISVersion.IIS6),
    WizardWriter(typeof(IIS6WizardPageWriter))]
    public class IIS6ConfigurationHandler : IWebConfigurationHandler
    {
        /// <summary>
        /// IIS numeric site identifier; set by Create for a new site, or supplied from outside for
        /// a virtual directory under an existing site.
        /// </summary>
        private int _webSiteIndex;
        private IISConfigurationType _configurationType;
        private string _path;
        private string _name;
        /// <summary>
        /// Default used when nothing is loaded from the registry.
        /// </summary>
        private int _port = 80;

        /// <summary>
        /// Only a complete stored configuration is loaded, so a partial or missing key leaves the
        /// field defaults in place.
        /// </summary>
        public IIS6ConfigurationHandler()
        {
            if (IsConfigured())
                LoadFromRegistry();
        }

        /// <summary>
        /// The key is opened read-only; the constructor calls this only after IsConfigured has seen
        /// the key and its required values.
        /// </summary>
        private void LoadFromRegistry()
        {
            using (RegistryKey key = Registry.LocalMachine.OpenSubKey("SOFTWARE\\RentaRel\\FBServer7"))
            {
                RegistryPersister persister = new RegistryPersister(key);
                persister.Read(this);
            }
        }

        #region Properties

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

        [RegistryValue]
        public IISConfigurationType ConfigurationType
        {
            get { return _configurationType; }
            set { _configurationType = value; }
        }

        [RegistryValue]
        public int WebSiteIndex
        {
            get { return _webSiteIndex; }
            set { _webSiteIndex = value; }
        }

        [RegistryValue]
        public int Port
        {
            get { return _port; }
            set { _port = value; }
        }

        #endregion

        /// <summary>
        /// Lists the web sites under W3SVC: children whose schema class is IIsWebServer are kept
        /// and others are skipped. Each child's name is its numeric site index and its
        /// servercomment is the display name.
        /// </summary>
        public Site[] GetSites()
        {
            List<Site> sites = new List<Site>();
            using (DirectoryEntry root = new DirectoryEntry("IIS://localhost/W3SVC"))
            {
                foreach (DirectoryEntry entry in root.Children)
                {
                    if (string.Equals(entry.SchemaClassName, "IIsWebServer", StringComparison.InvariantCultureIgnoreCase))
                        sites.Add(new Site(Convert.ToInt32(entry.Name), entry.Properties["servercomment"].Value as string));
                }
            }
            return sites.ToArray();
        }

        public void Create()
        {
            bool is64Bit;
            using (DirectoryEntry appPoolsEntry = new DirectoryEntry("IIS://localhost/W3SVC/AppPools"))
            {
                try
                {
                    // is64Bit is the negation of the app pools' Enable32bitAppOnWin64 flag; if
                    // that value can't be read, it falls back to false.
                    is64Bit = !Convert.ToBoolean(appPoolsEntry.InvokeGet("Enable32bitAppOnWin64"));  
                }
                catch
                {
                    is64Bit = false;
                }
            }

            switch (ConfigurationType)
            {
                case IISConfigurationType.NewWebSite:
                    try
                    {
                        using (DirectoryEntry w3svc = new DirectoryEntry("IIS://localhost/W3SVC"))
                        {
                            // CreateNewSite returns the new site's index, which is stored so the
                            // ROOT path, the start call, the registration and the registry all
                            // refer to this site. Port 8080 gives the binding ":8080:", with no IP
                            // or host header.
                            _webSiteIndex = (int)w3svc.Invoke("CreateNewSite", Name, new object[] { String.Format(":{0}:", Port) }, Path);
                            using (DirectoryEntry root = new DirectoryEntry(String.Format("IIS://localhost/W3SVC/{0}/ROOT", _webSiteIndex)))
                            {
                                root.InvokeSet("AccessRead", true);
                                root.InvokeSet("AccessScript", true);
                                root.InvokeSet("AppFriendlyName", "FinalBuilder Server");
                                root.InvokeSet("DefaultDoc", "Default.aspx");
                                root.InvokeSet("AuthFlags", 1);
                                // Turns ROOT into an application before SetInfo and CommitChanges
                                // save the settings.
                                root.Invoke("AppCreate", true);
                                root.Invoke("SetInfo", new object[] { });
                                root.CommitChanges();
                            }
                            // A failure to start the site only shows a warning; the site stays
                            // created and setup goes on.
                            try
                            {
                                using (DirectoryEntry site = new DirectoryEntry(String.Format("IIS://localhost/W3SVC/{0}", _webSiteIndex)))
                                {
                                    site.Invoke("Start");
                                }
                            }
                            catch
                            {
                                MessageBox.Show("The FinalBuilder Server Configuration Utility could not start the new web site, you will need to manually start the web site from 'Internet Information Services (IIS) Manager'.", "Warning", MessageBoxButtons.OK, MessageBoxIcon.Warning);                                
                            }
                            try
                            {
                                // A null name registers the site root; the virtual directory
                                // branch passes Name instead. Errors here are shown in a message
                                // box and don't stop the registry write.
                                AspRegistrationHelper.Register(is64Bit, _webSiteIndex, null);                                
                                AspRegistrationHelper.EnableWebServiceExtension(is64Bit);
                            }
                            catch (Exception e)
                            {
                                MessageBox.Show(e.Message);
                            }
                        }
                    }
                    catch (COMException exception)
                    {
                        // COM errors from creating the site or setting its root become an
                        // ApplicationException, which skips the registry write below.
                        throw new ApplicationException(String.Format("Could not create the new web site. {0}", exception.Message));
                    }                    
                    break;

                case IISConfigurationType.NewVirtualDirectory:
                    try
                    {
                        using (DirectoryEntry site = new DirectoryEntry(String.Format("IIS://localhost/W3SVC/{0}/ROOT", _webSiteIndex)))
                        using (DirectoryEntry dir = (DirectoryEntry) site.Invoke("Create", "IIsWebVirtualDir", Name))
                        {
                            dir.Properties["Path"].Value = Path;
                            dir.Properties["AppFriendlyName"].Value = Name;
                            dir.Properties["DefaultDoc"].Value = "Default.aspx";
                            dir.Invoke("AppCreate", true);
                            dir.CommitChanges();
                            site.CommitChanges();
                        }
                    }
                    catch (COMException exception)
                    {
                        // On this failure nothing is registered and nothing is saved to the
                        // registry.
                        throw new ApplicationException(String.Format("Could not create the new virtual directory under the specified web site. {0}", exception.Message));
                    }
                    try
                    {
                        AspRegistrationHelper.Register(is64Bit, _webSiteIndex, Name);                        
                        AspRegistrationHelper.EnableWebServiceExtension(is64Bit);
                    }
                    catch (Exception e)
                    {
                        MessageBox.Show(e.Message);
                    }
                    break;
            }

            // CreateSubKey opens the key, or creates it if it is missing, so the first save works
            // on a clean machine.
            using (RegistryKey key = Registry.LocalMachine.CreateSubKey("SOFTWARE\\RentaRel\\FBServer7"))
            {
                RegistryPersister persister = new RegistryPersister(key);
                persister.Write(this);
            }            
        }

        /// <summary>
        /// Returns true only when ConfigurationType is stored and every value its type needs is
        /// present. A new site also needs Port; any other configuration type gives false.
        /// </summary>
        public bool IsConfigured()
        {
            using (RegistryKey configKey = Registry.LocalMachine.OpenSubKey("SOFTWARE\\RentaRel\\FBServer7"))
            {
                if (configKey != null)
                {
                    object val = configKey.GetValue("ConfigurationType", null, RegistryValueOptions.None);
                    if (val != null)
                    {
                        IISConfigurationType configType = (IISConfigurationType)Enum.Parse(typeof(IISConfigurationType), val.ToString());
                        switch (configType)
                        {
                            case IISConfigurationType.NewWebSite:
                                return ((configKey.GetValue("WebSiteIndex", null, RegistryValueOptions.None) != null) &&
                                        (configKey.GetValue("Name", null) != null) &&
                                        (configKey.GetValue("Port", null) != null) &&
                                        (configKey.GetValue("Path", null) != null));

                            case IISConfigurationType.NewVirtualDirectory:
                                return ((configKey.GetValue("WebSiteIndex", null) != null) &&
                                        (configKey.GetValue("Name", null) != null) &&
                                        (configKey.GetValue("Path", null) != null));
                        }
                    }
                }
            }
            return false;
        }

        public void Delete()
        {
            switch (ConfigurationType)
            {
                case IISConfigurationType.NewWebSite:
                    using (DirectoryEntry root = new DirectoryEntry("IIS://localhost/W3SVC"))
                    {
                        // The site is deleted by its stored index; an error here propagates and
                        // leaves the registry entries in place.
                        root.Invoke("Delete", "IIsWebServer", WebSiteIndex);
                        root.CommitChanges();
                    }
                    break;

                case IISConfigurationType.NewVirtualDirectory:
                    try
                    {
                        using (DirectoryEntry root = new DirectoryEntry(String.Format("IIS://localhost/W3SVC/{0}/ROOT", WebSiteIndex)))
                        {
                            root.Invoke("Delete", "IIsWebVirtualDir", Name);
                            root.CommitChanges();
                        }
                    }
                    catch
                    {
                        // If the user declines, the method returns early and the registry settings
                        // are kept.
                        if (MessageBox.Show("Could not delete the virtual directory from IIS, would you like to remove the entries from the registry anyway?", "Delete Virtual Directory", MessageBoxButtons.YesNo, MessageBoxIcon.Question) != DialogResult.Yes)
                            return;                        
                    }
                    break;
            }

            // Opened writable for the deletion; when the key doesn't exist there is nothing to
            // remove.
            using (RegistryKey key = Registry.LocalMachine.OpenSubKey("SOFTWARE\\RentaRel\\FBServer7", true))
            {
                if (key != null)
                {
                    RegistryPersister persister = new RegistryPersister(key);
                    persister.DeleteAll(this);
                }
            }
        }

        /// <summary>
        /// Applies the edited Port and Path to the IIS objects this configuration already created,
        /// then saves all settings to the registry.
        /// </summary>
        public void Update()
        {
            switch (ConfigurationType)
            {
                case IISConfigurationType.NewWebSite:
                    using (DirectoryEntry site = new DirectoryEntry(String.Format("IIS://localhost/W3SVC/{0}", _webSiteIndex)))
                    using (DirectoryEntry root = new DirectoryEntry(String.Format("IIS://localhost/W3SVC/{0}/ROOT", _webSiteIndex)))
                    {
                        // Replaces the site's bindings with a single all-address binding on Port,
                        // such as ":81:".
                        site.Properties["ServerBindings"].Value = String.Format(":{0}:", Port);
                        root.Properties["Path"].Value = Path;
                        root.CommitChanges();
                        site.CommitChanges();
                    }
                    break;

                case IISConfigurationType.NewVirtualDirectory:
                    using (DirectoryEntry root = new DirectoryEntry(String.Format("IIS://localhost/W3SVC/{0}/ROOT", _webSiteIndex)))
                    using (DirectoryEntry dir = (DirectoryEntry)root.Invoke("GetObject", "IIsWebVirtualDir", Name))
                    {
                        dir.Properties["Path"].Value = Path;
                        dir.CommitChanges();
                        root.CommitChanges();
                    }
                    break;
            }

            using (RegistryKey key = Registry.LocalMachine.OpenSubKey("SOFTWARE\\RentaRel\\FBServer7", true))
            {
                RegistryPersister persister = new RegistryPersister(key);
                persister.Write(this);
            }
        }

        
        public string GetUrl()
        {
            string result = string.Empty;
            string domainName = Utilities.GetMachineDomainName();
            string port;

            switch (ConfigurationType)
            {
                case IISConfigurationType.NewWebSite:
                    using (DirectoryEntry site = new DirectoryEntry(String.Format("IIS://localhost/W3SVC/{0}", _webSiteIndex)))
                    using (DirectoryEntry root = new DirectoryEntry(String.Format("IIS://localhost/W3SVC/{0}/ROOT", _webSiteIndex)))
                    {
                        string info = site.Properties["ServerBindings"].Value as string;
                        string hostname;
                        string ip;
                        Utilities.ReadServerBindings(info, out hostname, out port, out ip);
                    }
                    result = String.Format("http://{0}:{1}/Default.aspx", domainName, port);
                    break;
                case IISConfigurationType.NewVirtualDirectory:
                    using (DirectoryEntry site = new DirectoryEntry(String.Format("IIS://localhost/W3SVC/{0}", _webSiteIndex)))
                    using (DirectoryEntry root = new DirectoryEntry(String.Format("IIS://localhost/W3SVC/{0}/ROOT", _webSiteIndex)))
                    using (DirectoryEntry dir = (DirectoryEntry)root.Invoke("GetObject", "IIsWebVirtualDir", Name))
                    {
                        string info = site.Properties["ServerBindings"].Value as string;
                        string hostname;
                        string ip;
                        Utilities.ReadServerBindings(info, out hostname, out port, out ip);
                    }
                    result = String.Format("http://{0}:{1}/{2}/Default.aspx", domainName, port, Name);
                    break;
            }
            return result;
        }
    }
}
