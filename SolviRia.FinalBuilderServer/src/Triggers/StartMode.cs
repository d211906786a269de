/*
 * Any 0, Trigger 1, Manual 2; Manual has a different value here than in ProjectStartMode, where it
 * is 0.
 */
namespace SolviRia.FinalBuilderServer.Triggers
{
    public enum StartMode
    {
        Any = 0,
        Trigger = 1,
        Manual = 2
    }
}
