/*
 * Declares an internal contract for pages that expose a read-only project name.
 */
namespace SolviRia.FinalBuilderServer.Web.Classes
{
    internal interface IProjectPage
    {
        string ProjectName { get; }
    }
}
