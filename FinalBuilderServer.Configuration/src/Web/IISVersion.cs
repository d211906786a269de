/*
 * IIS versions the factory detects; Unknown covers unmapped versions.
 */
namespace FinalBuilderServer.Configuration.Web
{
    public enum IISVersion
    {
        Unknown, IIS5, IIS51, IIS6, IIS7
    }
}
