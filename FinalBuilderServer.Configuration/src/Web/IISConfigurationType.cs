/*
 * Kind of IIS entry a handler creates: site, application or virtual directory.
 */
namespace FinalBuilderServer.Configuration.Web
{
    public enum IISConfigurationType
    {
        NewWebSite, NewApplication, NewVirtualDirectory
    }
}
