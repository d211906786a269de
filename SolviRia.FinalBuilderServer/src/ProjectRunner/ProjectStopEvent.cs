/*
 * Handler signature for events raised with ProjectStoppedEventArgs.
 */
namespace SolviRia.FinalBuilderServer.ProjectRunner
{
    internal delegate void ProjectStoppedEventHandler(object sender, ProjectStoppedEventArgs e);
}
