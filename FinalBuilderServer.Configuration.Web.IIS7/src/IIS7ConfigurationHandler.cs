/*
 * Creates, updates and removes the IIS 7 hosting for the web interface through
 * Microsoft.Web.Administration's ServerManager, and builds its URL, in one of three modes picked
 * by ConfigurationType. The six properties hold the settings: IIS7WizardPageWriter fills them from
 * wizard data, Create and Update apply them to IIS and store them under the HKLM key, and Delete
 * removes both. The constructor reads them back from that key when IsConfigured finds a complete
 * set. ServerManager edits take effect only at CommitChanges, and any commit is done before the
 * registry is written.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using FinalBuilderServer.Configuration;
using FinalBuilderServer.Configuration.Wizard;
using Microsoft.Web.Administration;
using Microsoft.Win32;

namespace FinalBuilderServer.Configuration.Web.Handlers
{
    /// <summary>
    /// Publishes the web interface on IIS 7 as a new site, an application in an existing site, or a
    /// virtual directory under an existing application. The choices are kept under
    /// SOFTWARE\RentaRel\FBServer7 in HKLM so later runs can update or delete what was made.
    /// </summary>
    [WebConfigurationHandlerAttribute("IIS 7", new IISVersion[] { IISVersion.IIS7 })]
    [WizardWriter(typeof(IIS7WizardPageWriter))]
    public class IIS7ConfigurationHandler : IWebConfigurationHandler
    {
        // Used only in the NewApplication and NewVirtualDirectory modes: the site that hosts the
        // new item and, for a virtual directory, the path of the application it goes under.
        private string _existingWebSiteName;
        private string _existingApplicationPath;

        // Name is the site name in NewWebSite mode but an IIS path such as "/FBServer7" in the
        // other modes, because the wizard writer adds the leading slash; Path is the physical
        // folder in every mode.
        private string _name;
        private string _path;
        private IISConfigurationType _configurationType;
        // Keeps 80 unless the registry or the writer supplies a value; only the NewWebSite mode
        // sends it to IIS.
        private int _port = 80;


        // Loading is skipped unless IsConfigured finds every value the stored mode needs, so a
        // partial key leaves the defaults in place.
        public IIS7ConfigurationHandler()
        {
            if (IsConfigured()) LoadFromRegistry();
        }


        private void LoadFromRegistry()
        {
            using (RegistryKey rootkey = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\RentaRel\FBServer7", false))
            {
                RegistryPersister persister = new RegistryPersister(rootkey);
                persister.Read(this);
            }
        }


        // Returns the path of each application in the named site, "/" being the root application.
        public string[] GetApplications(string siteName)
        {
            ServerManager sm = new ServerManager();

            List<string> results = new List<string>();

            foreach (Microsoft.Web.Administration.Application app in sm.Sites[siteName].Applications)
                results.Add(app.Path);

            return results.ToArray();
        }


        // IsConfigured looks up registry values with the same names as these six properties.
        [RegistryValue]
        public string Name
        {
            get { return _name; }
            set { _name = value; }
        }

        [RegistryValue]
        public string ExistingWebSiteName
        {
            get { return _existingWebSiteName; }
            set { _existingWebSiteName = value; }
        }

        [RegistryValue]
        public string ExistingApplicationPath
        {
            get { return _existingApplicationPath; }
            set { _existingApplicationPath = value; }
        }

        [RegistryValue]
        public string Path
        {
            get { return _path; }
            set { _path = value; }
        }

        [RegistryValue]
        public int Port 
        {
            get { return _port; }
            set { _port = value; }
        }

        [RegistryValue]
        public IISConfigurationType ConfigurationType
        {
            get { return _configurationType; }
            set { _configurationType = value; }
        }





        #region IWebConfigurationHandler Members

        // Decides from the registry alone, without asking IIS: the key and a ConfigurationType
        // value must exist, Name and Path are needed in every mode, then NewWebSite needs Port,
        // NewApplication needs ExistingWebSiteName, and NewVirtualDirectory needs both
        // ExistingWebSiteName and ExistingApplicationPath; any other mode ends at the final false.
        public bool IsConfigured()
        {
            using (RegistryKey rootkey = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\RentaRel\FBServer7"))
            {
                if (rootkey != null)
                {
                    Object configType = rootkey.GetValue("ConfigurationType", null);
                    if (configType != null)
                    {
                        // Enum.Parse accepts either the member name or its number as stored; a
                        // value that is neither throws ArgumentException rather than returning
                        // false.
                        IISConfigurationType currentConfigType = (IISConfigurationType)Enum.Parse(typeof(IISConfigurationType), configType.ToString());

                        // always need a name and a path
                        if (rootkey.GetValue("Name", null) == null) return false;
                        if (rootkey.GetValue("Path", null) == null) return false;

                        switch (currentConfigType)
                        {
                            case IISConfigurationType.NewWebSite:
                                return rootkey.GetValue("Port", null) != null;
                            case IISConfigurationType.NewApplication:
                                return rootkey.GetValue("ExistingWebSiteName", null) != null;
                            case IISConfigurationType.NewVirtualDirectory:
                                if (rootkey.GetValue("ExistingWebSiteName", null) == null) return false;
                                return rootkey.GetValue("ExistingApplicationPath", null) != null;
                        }
                    }
                }    
            }

            return false;
        }

        // Only the NewWebSite mode changes IIS; in the other modes the IIS objects stay as they
        // are and only the registry copy is rewritten.
        public void Update()
        {
            ServerManager serverManager = new ServerManager();


            // For IIS 7 we cannot update a physical path because we don't
            // know the virtual directory name

            switch (this.ConfigurationType)
            {
                case IISConfigurationType.NewWebSite:

                    // get the web site
                    Microsoft.Web.Administration.Site site = serverManager.Sites[this.Name];
                    // A site renamed or removed outside this class is skipped, yet the registry is
                    // still rewritten with the new values.
                    if (site != null)
                    {
                        // set the path and the port
                        site.Applications[0].VirtualDirectories[0].PhysicalPath = this.Path;
                        // IIS binding format address:port:host; Port 8080 gives "*:8080:", meaning
                        // every address on port 8080 with no host header, replacing what the first
                        // binding held.
                        site.Bindings[0].BindingInformation = string.Format("*:{0}:", this.Port);

                    }
                   
                    break;

            }


            serverManager.CommitChanges();




            using (RegistryKey rootkey = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\RentaRel\FBServer7", true))
            {
                RegistryPersister persister = new RegistryPersister(rootkey);
                persister.Write(this);
            }
        }

        // Points at Default.aspx on the machine's domain name; a mode outside the three returns an
        // empty string.
        public string GetUrl()
        {
            string url = string.Empty;
            string machineName = Utilities.GetMachineDomainName();

            switch (this.ConfigurationType)
            {
                case IISConfigurationType.NewWebSite:
                    url = string.Format("http://{0}:{1}/Default.aspx", machineName, this.Port);
                    break;
                case IISConfigurationType.NewApplication:
                case IISConfigurationType.NewVirtualDirectory:

                    // get the bindings for the web site
                    ServerManager serverManager = new ServerManager();
                    // The port comes from the live site rather than from Port, since the writer
                    // sets no Port in these modes.
                    Microsoft.Web.Administration.Site site = serverManager.Sites[this.ExistingWebSiteName];

                    // get the site port
                    int sitePort = 80;
                    // Uses 80 when the site is missing or has no IP:port:host binding; otherwise
                    // the first such binding's port wins, even if later ones differ.
                    if (site != null)
                    foreach (var binding in site.Bindings)
                        if (binding.IsIPPortHostBinding)
                        {
                            sitePort = binding.EndPoint.Port;
                            break;
                        }

                    if (this.ConfigurationType == IISConfigurationType.NewVirtualDirectory)
                        url = string.Format("http://{0}:{1}{2}{3}/Default.aspx", machineName, sitePort, this.ExistingApplicationPath.TrimEnd('/'), this.Name);
                    else
                        url = string.Format("http://{0}:{1}{2}/Default.aspx", machineName, sitePort, this.Name);
                    break;
            }
            return url;
        }

        // Removes only the object this mode made, committing only if it is found, then clears the
        // stored values whether or not anything was removed from IIS.
        public void Delete()
        {
            ServerManager serverManager = new ServerManager();


            switch (this.ConfigurationType)
            {
                case IISConfigurationType.NewWebSite:
                    Microsoft.Web.Administration.Site site = serverManager.Sites[this.Name];
                    if (site != null)
                    {
                        serverManager.Sites.Remove(site);
                        serverManager.CommitChanges();
                    }
                    break;
                case IISConfigurationType.NewApplication:

                    Microsoft.Web.Administration.Site existingSite = serverManager.Sites[this.ExistingWebSiteName];
                    if (existingSite != null)
                    {
                        // Application paths carry a leading slash, which Name has in this mode, so
                        // the lookup matches the path Create added.
                        Microsoft.Web.Administration.Application app = existingSite.Applications[this.Name];
                        if (app != null)
                        {
                            existingSite.Applications.Remove(app);
                            serverManager.CommitChanges();
                        }
                    }
                    break;
                case IISConfigurationType.NewVirtualDirectory:
                    Microsoft.Web.Administration.Site existingWebSite = serverManager.Sites[this.ExistingWebSiteName];
                    if (existingWebSite != null)
                    {
                        Microsoft.Web.Administration.Application app = existingWebSite.Applications[this.ExistingApplicationPath];
                        if (app != null)
                        {

                            // Name, with its leading slash, is the path Create passed to
                            // VirtualDirectories.Add, so it finds that same entry.
                            Microsoft.Web.Administration.VirtualDirectory virtDir = app.VirtualDirectories[this.Name];
                            if (virtDir != null)
                            {
                                app.VirtualDirectories.Remove(virtDir);
                                serverManager.CommitChanges();
                            }
                        }
                    }
                    break;
            }

            using (RegistryKey rootkey = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\RentaRel\FBServer7", true))
            {
                RegistryPersister persister = new RegistryPersister(rootkey);
                persister.DeleteAll(this);
            }
        }



        /// <summary>
        /// gets all the websites on this machine
        /// </summary>
        /// <returns>an array of site objects</returns>
        public Site[] GetSites()
        {
            // get the web sites
            ServerManager serverManager = new ServerManager();
            List<Site> results = new List<Site>();

            foreach (Microsoft.Web.Administration.Site site in serverManager.Sites)
                results.Add(new Site((int)site.Id, site.Name));

            return results.ToArray();
        }
        #endregion

        #region IWebConfigurationHandler Members


        // Applies the current mode to IIS, then writes every property to the key; CreateSubKey
        // makes the key if missing, unlike the OpenSubKey used by Update and Delete.
        public void Create()
        {
            ServerManager serverManager = new ServerManager();

            switch (this.ConfigurationType)
            {
                case IISConfigurationType.NewWebSite:
                    // create a web site at the specified port
                    serverManager.Sites.Add(this.Name, this.Path, this.Port);
                    serverManager.CommitChanges();
                    break;
                case IISConfigurationType.NewApplication:
                    // find the web site
                    Microsoft.Web.Administration.Site site = serverManager.Sites[this.ExistingWebSiteName];
                    // If the site (or, for a virtual directory, the application) is not found,
                    // nothing is added to IIS, yet the settings are still saved below.
                    if (site != null)
                    {
                        // add the application to the web site
                        site.Applications.Add(this.Name, this.Path);
                        serverManager.CommitChanges();
                    }
                    break;
                case IISConfigurationType.NewVirtualDirectory:
                    // find the web site
                    Microsoft.Web.Administration.Site existingWebSite = serverManager.Sites[this.ExistingWebSiteName];
                    if (existingWebSite != null)
                    {
                        // get the existing application
                        Microsoft.Web.Administration.Application app = existingWebSite.Applications[this.ExistingApplicationPath];
                        if (app != null)
                        {
                            // add the virtual directory
                            app.VirtualDirectories.Add(this.Name, this.Path);
                            serverManager.CommitChanges();
                        }
                    }
                    break;
            }

            using (RegistryKey rootkey = Registry.LocalMachine.CreateSubKey(@"SOFTWARE\RentaRel\FBServer7"))
            {
                RegistryPersister persister = new RegistryPersister(rootkey);
                persister.Write(this);
            }
        }

        #endregion
    }



}
