/*
 * Two enums, one for the phase of a project process and one for how it exited; both start at 0.
 */
namespace SolviRia.FinalBuilderServer.ProjectRunner
{
    internal enum ProcessState
    {
        Idle = 0,
        Started,
        Stopping,
        Terminating
    }

    internal enum ProcessExitState
    {
        Normal = 0,
        Stopped,
        Terminated,
        TimeOut
    }
}
