/*
 * Writes each message to standard output as one line: local time, level, source in brackets, then
 * the formatted text. All instances share one static lock, so lines from concurrent calls come out
 * whole.
 */
using System;

namespace SolviRia.FinalBuilderServer.Logging
{
    /// <summary>Writes each message as one line on the console.</summary>
    public class ConsoleLogger : ILogger
    {
        private static readonly object _Sync = new object();

        public void Debug(string source, string format, params object[] args)
        {
            Write(LogEntryImportance.Debug, source, format, args);
        }

        public void Information(string source, string format, params object[] args)
        {
            Write(LogEntryImportance.Information, source, format, args);
        }

        public void Warning(string source, string format, params object[] args)
        {
            Write(LogEntryImportance.Warning, source, format, args);
        }

        public void Error(string source, string format, params object[] args)
        {
            Write(LogEntryImportance.Error, source, format, args);
        }

        private static void Write(LogEntryImportance importance, string source, string format, object[] args)
        {
            // DateTime.Now is read inside the lock, so the times are taken in the order the lines
            // are written. HH:mm:ss keeps only the time of day, not the date.
            lock (_Sync)
                Console.WriteLine("{0:HH:mm:ss} {1} [{2}] {3}", DateTime.Now, importance, source, Format(format, args));
        }

        /// <summary>With no arguments the text is taken as it is, braces and all.</summary>
        internal static string Format(string format, object[] args)
        {
            // For example, Format("{x}", null) returns "{x}". With arguments, text that is not a
            // valid composite format makes string.Format throw FormatException.
            if (args == null || args.Length == 0)
                return format;
            return string.Format(format, args);
        }
    }
}
