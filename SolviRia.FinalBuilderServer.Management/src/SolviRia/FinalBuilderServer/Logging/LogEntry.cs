/*
 * Defines the log levels and LogEntry, which turns into one tab-separated line and back.
 * Backslashes, tabs and line breaks in the source and message are escaped on the way out, so an
 * entry never spans or splits lines. FromLine reverses this and returns null for a line it cannot
 * parse.
 */
using System;

namespace SolviRia.FinalBuilderServer.Logging
{
    /// <summary>
    /// The values rise with severity, so levels can be compared numerically.
    /// </summary>
    public enum LogEntryImportance
    {
        Debug = 0,
        Information = 1,
        Warning = 2,
        Error = 3
    }

    /// <summary>
    /// One line of a text log, as written by RollingTextWriterLogger and read by RollingLogReader.
    /// </summary>
    [Serializable]
    public class LogEntry
    {
        private const char Separator = '\t';

        public DateTime Date { get; set; }
        public LogEntryImportance Importance { get; set; }
        public string Source { get; set; }
        public string Message { get; set; }

        public LogEntry(DateTime date, LogEntryImportance importance, string source, string message)
        {
            Date = date;
            Importance = importance;
            // A null source or message becomes empty, so Escape never sees null.
            Source = source ?? string.Empty;
            Message = message ?? string.Empty;
        }

        /// <summary>One line: date, importance, source and message, with line breaks escaped.</summary>
        internal string ToLine()
        {
            // The 'o' round-trip format keeps full precision and the DateTimeKind, which FromLine
            // restores by parsing with RoundtripKind.
            return string.Join(Separator.ToString(), new[] {
                Date.ToString("o"), Importance.ToString(), Escape(Source), Escape(Message) });
        }

        /// <summary>Null for a line that is not an entry.</summary>
        internal static LogEntry FromLine(string line)
        {
            // The limit of 4 keeps any further tab inside the last part. Escaped fields hold no
            // raw tabs, so a line written by ToLine splits into exactly four parts.
            string[] parts = line.Split(new[] { Separator }, 4);
            DateTime date;
            LogEntryImportance importance;
            if (parts.Length != 4 || !DateTime.TryParse(parts[0], null, System.Globalization.DateTimeStyles.RoundtripKind, out date)
                || !Enum.TryParse(parts[1], out importance))
                return null;
            return new LogEntry(date, importance, Unescape(parts[2]), Unescape(parts[3]));
        }

        private static string Escape(string value)
        {
            // Backslashes must be replaced first, or the backslashes added for \r, \n and \t would
            // be doubled too. For example, a message of C:\new with a literal backslash is written
            // as C:\\new and reads back unchanged.
            return value.Replace("\\", "\\\\").Replace("\r", "\\r").Replace("\n", "\\n").Replace("\t", "\\t");
        }

        private static string Unescape(string value)
        {
            var result = new System.Text.StringBuilder(value.Length);
            for (int i = 0; i < value.Length; i++)
            {
                char c = value[i];
                // A backslash takes the next character as its escape: r, n and t map to carriage
                // return, line feed and tab, and any other character, including a second
                // backslash, stands for itself. A backslash at the very end is kept as it is.
                if (c == '\\' && i + 1 < value.Length)
                {
                    char next = value[++i];
                    result.Append(next == 'r' ? '\r' : next == 'n' ? '\n' : next == 't' ? '\t' : next);
                }
                else
                    result.Append(c);
            }
            return result.ToString();
        }
    }
}
