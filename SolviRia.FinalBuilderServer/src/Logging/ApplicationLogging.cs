/*
 * Process-wide application log. Add wraps the text in an Entry and stores it in a 100-entry
 * EntryCollection, which folds consecutive duplicates and drops the oldest entry when full. Add
 * then raises ApplicationLogEntryReceived synchronously on the caller's thread. The exception
 * overload first flattens the exception chain into text.
 */
using System;
using System.Text;

namespace SolviRia.FinalBuilderServer.Logging
{
    internal class ApplicationLogging
    {
        private static readonly ApplicationLogging _Instance = new ApplicationLogging();
        private readonly EntryCollection _Entries = null;

        public static ApplicationLogging Instance
        {
            get { return _Instance; }
        }

        public event EntryReceived ApplicationLogEntryReceived;

        public ApplicationLogging()
        {
            _Entries = new EntryCollection(100);
        }

        public EntryCollection Entries
        {
            get { return _Entries; }
        }
        public void Add(string source, string message, EntryType type)
        {
            var entry = new Entry(source, message, type);
            _Entries.Add(entry);

            // Raised even when the collection folded the entry into the previous one, so
            // subscribers may receive an object that is not itself stored.
            OnEntryReceived(entry);
        }

		public void Add(string source, string message, Exception exception, EntryType type)
		{
			StringBuilder formattedException = new StringBuilder();
			FormatException(formattedException, exception);
			// Index 1 appears twice, which leaves a blank line between the caller's message and
			// the exception report.
			var entryMessage = string.Format("{0}{1}{1}{2}", message, Environment.NewLine, formattedException);
			Add(source, entryMessage, type);
		}

		public static void FormatException(StringBuilder message, Exception unhandledException)
		{
			// A null exception appends nothing. Each level writes type, source, message and stack
			// trace, and each inner exception recurses between dashed lines, so the blocks nest.
			if (unhandledException != null)
			{
				message.AppendLine("Exception: " + unhandledException.GetType().Name);
				message.AppendLine("Source: " + unhandledException.Source);
				message.AppendLine("Message: " + unhandledException.Message);
				message.AppendLine();
				message.AppendLine("Stacktrace:");
				message.AppendLine(unhandledException.StackTrace);

				if (unhandledException.InnerException != null)
				{
					message.AppendLine();
					message.AppendLine("Inner Exception:");
					message.AppendLine("------");
					FormatException(message, unhandledException.InnerException);
					message.AppendLine("------");
				}

				message.AppendLine();
			}
		}

		public void Clear()
        {
            _Entries.Clear();
        }

        /// <summary>
        /// Returns the live collection, not a copy.
        /// </summary>
        public EntryCollection GetEntries()
        {
            return _Entries;
        }

        public Entry[] GetEntries(EntryType type)
        {
			return _Entries.FindAll(delegate(Entry currentEntry) { return (currentEntry.Type == type); });
        }

        void OnEntryReceived(Entry entry)
        {
            if (ApplicationLogEntryReceived != null)
            {
                ApplicationLogEntryReceived(this, new EntryReceivedEventArgs(entry));
            }
        }

    }
}
