/*
 * Event data for ApplicationLogEntryReceived, carrying the entry that was passed to the
 * collection's Add, even if that entry was folded away.
 */
using System;

namespace SolviRia.FinalBuilderServer.Logging
{
	class EntryReceivedEventArgs : EventArgs
	{
        private readonly Entry _ReceivedEntry;

        public EntryReceivedEventArgs(Entry entry)
        {
            _ReceivedEntry = entry;
        }

        public Entry ReceivedEntry
        {
            get { return _ReceivedEntry; }
        }
	}
}
