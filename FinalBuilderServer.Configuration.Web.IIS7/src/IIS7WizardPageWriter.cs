/*
 * Copies the wizard's collected values into an IIS7ConfigurationHandler's properties according to
 * the chosen mode; it only sets properties, and any other handler type is ignored. Applying them
 * to IIS and the registry is left to the handler's Create or Update.
 */
using System;
using FinalBuilderServer.Configuration.Wizard;

namespace FinalBuilderServer.Configuration.Web.Handlers
{
    public class IIS7WizardPageWriter : IWizardPageWriter
    {
        #region IWizardPageWriter Members

        public void Write(WizardData data, IWebConfigurationHandler handler)
        {
            IIS7ConfigurationHandler iis = handler as IIS7ConfigurationHandler;
            if (iis != null)
            {
                iis.ConfigurationType = data.GetValue<IISConfigurationType>("ConfigurationType");
                iis.Path = data.GetValue<string>("Path");

                switch (iis.ConfigurationType)
                {
                    case IISConfigurationType.NewWebSite:
                        iis.Name = data.GetValue<string>("Name");
                        // The page stores Port as a decimal, so it is read as decimal and
                        // narrowed: 8080m becomes 8080.
                        iis.Port = (int)data.GetValue<decimal>("Port");
                        break;
                    case IISConfigurationType.NewApplication:
                        // Adds the leading slash that IIS application and virtual directory paths
                        // need: "FBServer7" becomes "/FBServer7", which GetUrl places straight
                        // after the port.
                        iis.Name = String.Format("/{0}", data.GetValue<string>("Name"));
                        iis.ExistingWebSiteName = data.GetValue<Site>("Site").SiteName;
                        break;
                    case IISConfigurationType.NewVirtualDirectory:
                        iis.Name = String.Format("/{0}", data.GetValue<string>("Name"));
                        iis.ExistingWebSiteName = data.GetValue<Site>("Site").SiteName;
                        iis.ExistingApplicationPath = data.GetValue<string>("Application");
                        break;
                }
               
            }
        }

        #endregion
    }
}
