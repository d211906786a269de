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
    /// <summary>
    /// Hands each written entry to the EntryReceived subscribers (the main window's log).
    /// </summary>
    public static class Logger
    {
        public static event EntryReceivedHandler EntryReceived;

        public static void Write(LogEntryType type, string format, params object[] args)
        {
            EntryReceivedHandler handler = EntryReceived;
            if (handler != null)
                handler(new LogEntry(type, System.String.Format(format, args)));
        }
    }
}
