/*
 * Edit panel for a new-web-site setup: LoadExistingValues fills the port, path and read-only site
 * name from an IIS6ConfigurationHandler, and SaveValues copies the port and path back. Any other
 * handler type is ignored.
 */
using System.Windows.Forms;
using System;


namespace FinalBuilderServer.Configuration.Web.Handlers
{
    [WebConfigurationControl(typeof(IIS6ConfigurationHandler), IISConfigurationType.NewWebSite)]
    public partial class IIS6WebSiteEditControl : UserControl, IHandlerEditControl
    {
        public IIS6WebSiteEditControl()
        {
            InitializeComponent();
        }

        public void LoadExistingValues(IWebConfigurationHandler handler)
        {
            IIS6ConfigurationHandler iis6Handler = handler as IIS6ConfigurationHandler;
            if (iis6Handler != null)
            {
                // The port box allows 1 to 65535, so a stored port outside that range can't be
                // shown here.
                numericUpDownPort.Value = iis6Handler.Port;
                folderBrowserTextBoxPath.SelectedPath = iis6Handler.Path;

                Site[] sites = iis6Handler.GetSites();
                // The name shown is found by matching the stored index against the live IIS sites;
                // if no site matches, the name box stays empty.
                Site currentSite = Array.Find<Site>(sites, currentSite1 => currentSite1.SiteIndex == iis6Handler.WebSiteIndex);
                if (currentSite != null)
                    textBoxName.Text = currentSite.SiteName;
            }
        }

        public void SaveValues(IWebConfigurationHandler handler)
        {
            IIS6ConfigurationHandler iis6Handler = handler as IIS6ConfigurationHandler;
            if (iis6Handler != null)
            {
                iis6Handler.Port = (int)numericUpDownPort.Value;
                iis6Handler.Path = folderBrowserTextBoxPath.SelectedPath;
            }
        }
    }
}
