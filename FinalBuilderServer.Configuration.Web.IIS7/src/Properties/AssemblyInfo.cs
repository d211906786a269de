using FinalBuilderServer.Configuration.Web;

// WebConfigurationFactory loads the IIS 7 handler from this assembly.
[assembly: ExternalWebConfigurationHandler(IISVersion.IIS7)]
