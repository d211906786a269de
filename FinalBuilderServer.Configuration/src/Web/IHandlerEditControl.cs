/*
 * Contract for controls that load a handler's settings and save them back.
 */
namespace FinalBuilderServer.Configuration.Web
{
    public interface IHandlerEditControl
    {
        void LoadExistingValues(IWebConfigurationHandler handler);
        void SaveValues(IWebConfigurationHandler handler);
    }
}
