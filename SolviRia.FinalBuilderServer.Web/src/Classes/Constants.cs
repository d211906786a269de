/*
 * Holds a shared constant with the name of the application's cookie.
 */
namespace SolviRia.FinalBuilderServer.Web.Classes
{
    public static class Constants
    {
        public const string FBSCookie_Name = "FBS7Cookie";
    }
}
