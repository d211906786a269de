/*
 * Lists and reads log files in one folder, using the file name provider's search pattern to find
 * them and parsing each line back into a LogEntry. Files are opened with full sharing, so they can
 * be read while a writer still appends to them. Paging counts only the entries that pass the
 * importance filter.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;

namespace SolviRia.FinalBuilderServer.Logging
{
    /// <summary>Reads back the files a RollingTextWriterLogger wrote in a folder.</summary>
    public class RollingLogReader
    {
        private readonly string _Directory;
        private readonly IRollingFileNameProvider _FileNameProvider;

        public RollingLogReader(string directory, IRollingFileNameProvider fileNameProvider)
        {
            _Directory = directory;
            _FileNameProvider = fileNameProvider;
        }

        /// <summary>The file names in the folder, newest first.</summary>
        public List<string> GetAvailable()
        {
            if (!Directory.Exists(_Directory))
                return new List<string>();
            // Names are sorted by ordinal comparison, descending, so this order is newest first
            // only when the names sort by time.
            return Directory.GetFiles(_Directory, _FileNameProvider.SearchPattern)
                .Select(Path.GetFileName).OrderByDescending(name => name, StringComparer.Ordinal).ToList();
        }

        /// <summary>
        /// The entries of one file at or above the given importance, skipping the first
        /// <paramref name="startEntry"/> and returning at most <paramref name="count"/>.
        /// </summary>
        public List<LogEntry> GetContents(string fileName, LogEntryImportance minimumImportance, int startEntry, int count)
        {
            var result = new List<LogEntry>();
            if (string.IsNullOrEmpty(fileName))
                return result;
            // Any directory part of the given name is dropped, so only files directly in the
            // folder are opened.
            string path = Path.Combine(_Directory, Path.GetFileName(fileName));
            if (!File.Exists(path))
                return result;

            using (var stream = new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.ReadWrite | FileShare.Delete))
            using (var reader = new StreamReader(stream, Encoding.UTF8))
            {
                int index = 0;
                string line;
                while (result.Count < count && (line = reader.ReadLine()) != null)
                {
                    LogEntry entry = LogEntry.FromLine(line);
                    if (entry == null || entry.Importance < minimumImportance)
                        continue;
                    // The index counts only entries that passed the filter: with startEntry 2 and
                    // count 3, the third to fifth matching entries are returned.
                    if (index++ >= startEntry)
                        result.Add(entry);
                }
            }
            return result;
        }
    }
}
