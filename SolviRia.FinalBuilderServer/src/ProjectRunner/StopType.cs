/*
 * Ways a build can end; Finish is 0 and the others follow as 1 to 4.
 */
namespace SolviRia.FinalBuilderServer.ProjectRunner
{
    public enum StopType
    {
        Finish = 0,
        Stopped,
        ForceStopped,
        Error,
        TimeOut
    }
}
