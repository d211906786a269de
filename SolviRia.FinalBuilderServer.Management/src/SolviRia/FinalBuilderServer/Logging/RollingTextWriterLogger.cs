/*
 * Formats each message into a LogEntry stamped with local time and appends it as one line to the
 * file the provider names for that time. One writer is kept open under a lock. When the provider
 * returns a different name, the old writer is closed and the new file is opened for appending, so
 * later entries go to the new file while earlier ones stay where they were.
 */
using System;
using System.IO;
using System.Text;

namespace SolviRia.FinalBuilderServer.Logging
{
    /// <summary>
    /// Appends entries to a text file in a folder, starting a new file whenever the provider
    /// names another one (each day for the date-based provider).
    /// </summary>
    public class RollingTextWriterLogger : ILogger, IDisposable
    {
        private readonly string _Directory;
        private readonly IRollingFileNameProvider _FileNameProvider;
        private readonly object _Sync = new object();
        private StreamWriter _Writer;
        private string _CurrentFileName;

        public RollingTextWriterLogger(string directory, IRollingFileNameProvider fileNameProvider)
        {
            _Directory = directory;
            _FileNameProvider = fileNameProvider;
        }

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

        private void Write(LogEntryImportance importance, string source, string format, object[] args)
        {
            // Message formatting happens before the lock, so only file selection and the write
            // itself are serialized.
            var entry = new LogEntry(DateTime.Now, importance, source, ConsoleLogger.Format(format, args));
            lock (_Sync)
            {
                string fileName = _FileNameProvider.GetFileName(entry.Date);
                if (_Writer == null || fileName != _CurrentFileName)
                {
                    CloseWriter();
                    // The folder is created again on each reopen, in case it did not exist or was
                    // removed.
                    Directory.CreateDirectory(_Directory);
                    var stream = new FileStream(Path.Combine(_Directory, fileName), FileMode.Append, FileAccess.Write, FileShare.ReadWrite | FileShare.Delete);
                    // AutoFlush pushes each line to the file at once, so RollingLogReader sees
                    // entries without waiting for Dispose.
                    _Writer = new StreamWriter(stream, Encoding.UTF8) { AutoFlush = true };
                    _CurrentFileName = fileName;
                }
                _Writer.WriteLine(entry.ToLine());
            }
        }

        private void CloseWriter()
        {
            if (_Writer != null)
                _Writer.Dispose();
            _Writer = null;
        }

        public void Dispose()
        {
            // Taking the same lock keeps Dispose from closing the writer in the middle of a write.
            lock (_Sync)
                CloseWriter();
        }
    }
}
