/*
 * Two scopes a condition can take: Triggers is fixed at 0, so TriggersAndUsers is 1.
 */
namespace SolviRia.FinalBuilderServer.Conditions
{
    public enum ConditionScope
    {
        Triggers = 0,
        TriggersAndUsers
    }
}
