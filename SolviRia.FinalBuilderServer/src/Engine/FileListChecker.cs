/*
 * Declares the engine's delegates for builds, triggers and work items, the QueueBehaviour choices,
 * and a predicate over project definitions.
 */
using SolviRia.FinalBuilderServer.Conditions;

namespace SolviRia.FinalBuilderServer.Engine
{
    delegate void BuildEventHandler(object sender, BeginBuildEventArgs e);
    delegate void TriggeredEventHandler(object sender, TriggeredEventArgs e);
    delegate void WorkItemMethod();

    public enum QueueBehaviour
    {
        Append,
        Replace,
        ReplaceAll
    }

    /// <summary>
    /// Returns true for each ProjectDef the caller wants included.
    /// </summary>
    public delegate bool BuildProjectFilter(SolviRia.FinalBuilderServer.ServerAPI.ProjectDef project);
}
