/*
 * Names which earlier run a time-since measure counts from. The values are implicit: LastRun is 0
 * and LastTriggeredRun is 1.
 */
using SolviRia.FinalBuilderServer.Build;
using SolviRia.FinalBuilderServer.Build.Log_Manager;
using SolviRia.FinalBuilderServer.Engine;
using SolviRia.FinalBuilderServer.Management.Authentication;
using SolviRia.FinalBuilderServer.Remoting;

namespace SolviRia.FinalBuilderServer.Conditions
{
    public enum TimeSinceType
    {
        LastRun,
        LastTriggeredRun
    }
}
