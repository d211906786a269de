/*
 * Copies the wizard's collected name, path and site into an IIS51ConfigurationHandler, using the
 * "Name", "Path" and "Site" keys set by IIS51WizardPageCreateVirtualDirectory; any other handler
 * type is left untouched.
 */
namespace FinalBuilderServer.Configuration.Web.Handlers
{
    using FinalBuilderServer.Configuration.Wizard;
    using System.Diagnostics.CodeAnalysis;

    public class IIS51WizardPageWriter : IWizardPageWriter
    {
        //==========================================================
        public void Write(
            [SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods.", MessageId = "1")] WizardData data, 
            IWebConfigurationHandler handler)
        {
            IIS51ConfigurationHandler iis51Handler = handler as IIS51ConfigurationHandler;
            if (iis51Handler != null)
            {
                iis51Handler.Name = data.GetValue<string>("Name");
                iis51Handler.Path = data.GetValue<string>("Path");
                // Only the site's SiteIndex is kept; the edit control later finds the site name
                // again by matching this index against GetSites.
                iis51Handler.WebSiteIndex = data.GetValue<Site>("Site").SiteIndex;
            }
        }
    }
}
