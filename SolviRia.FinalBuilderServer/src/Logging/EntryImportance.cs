/*
 * Importance of a log entry, stored as int: High is 0, Normal 1 and Low 2.
 */
namespace SolviRia.FinalBuilderServer.Logging
{
    public enum EntryImportance : int
    {
        High = 0,
        Normal = 1,
        Low = 2
    }
}
