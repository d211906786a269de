/*
 * Copies the values collected by the IIS6 wizard pages from the wizard data onto an
 * IIS6ConfigurationHandler; a handler of any other type is left untouched.
 */
namespace FinalBuilderServer.Configuration.Web.Handlers
{
    public class IIS6WizardPageWriter : IWizardPageWriter
    {
        #region IWizardPageWriter Members

        public void Write( Wizard.WizardData data, IWebConfigurationHandler handler )
        {
            IIS6ConfigurationHandler iisHandler = handler as IIS6ConfigurationHandler;

            if ( iisHandler != null )
            {
                IISConfigurationType configType = data.GetValue<IISConfigurationType>( "ConfigurationType" );
                iisHandler.ConfigurationType = configType;
                iisHandler.Name = data.GetValue<string>( "Name" );
                iisHandler.Path = data.GetValue<string>( "Path" );

                // Name and Path apply to both types. Only a new web site takes a port, cast from
                // the stored decimal, and only a virtual directory takes its parent site's index.
                switch ( configType )
                {
                    case IISConfigurationType.NewWebSite:
                        iisHandler.Port = ( int ) data.GetValue<decimal>( "Port" );
                        break;

                    case IISConfigurationType.NewVirtualDirectory:
                        iisHandler.WebSiteIndex = data.GetValue<Site>( "Site" ).SiteIndex;
                        break;
                }
            }
        }

        #endregion
    }
}
