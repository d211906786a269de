namespace FinalBuilderServer.Configuration.Logging
{
    /// <summary>
    /// Callback signature for receiving one log entry at a time.
    /// </summary>
    public delegate void EntryReceivedHandler(LogEntry entry);
    /// <summary>
    /// Severity of a log entry.
    /// </summary>
    public enum LogEntryType
    {
        Information, Warning, Error
    }
}
