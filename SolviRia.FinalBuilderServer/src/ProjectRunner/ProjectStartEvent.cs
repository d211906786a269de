/*
 * Handler signature for events raised with ProjectStartedEventArgs.
 */
namespace SolviRia.FinalBuilderServer.ProjectRunner
{
    internal delegate void ProjectStartedEventHandler(object sender, ProjectStartedEventArgs e);
}
