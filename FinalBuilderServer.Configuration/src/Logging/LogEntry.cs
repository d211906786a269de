/*
 * Immutable record of one message and its severity, the form in which Logger.EntryReceived
 * subscribers such as the main form's log list receive entries.
 */
namespace FinalBuilderServer.Configuration.Logging
{
    public class LogEntry
    {
        private LogEntryType _type;
        private string _message;

        public LogEntry(LogEntryType type, string message)
        {
            _type = type;
            _message = message;
        }

        public LogEntryType Type
        {
            get { return _type; }
        }

        public string Message
        {
            get { return _message; }
        }
    }
}
