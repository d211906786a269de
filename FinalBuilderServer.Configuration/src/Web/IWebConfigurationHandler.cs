/*
 * Operations a handler provides to check, create, update or delete the web configuration and
 * report its URL.
 */
namespace FinalBuilderServer.Configuration.Web
{
    public interface IWebConfigurationHandler
    {
        IISConfigurationType ConfigurationType { get; set; }
        bool IsConfigured();
        void Delete();
        Site[] GetSites();
        void Create();
        void Update();
        string Path { get; set; }
        string GetUrl();
    }
}
