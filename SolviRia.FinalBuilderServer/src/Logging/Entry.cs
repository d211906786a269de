/*
 * Log record holding a source, text, type and time, which can absorb identical later records.
 * MergeContentsOf adds their repeat count and keeps the latest date and the first occurrence. The
 * display text then reports how often the record repeated. AppendContent extends the text and can
 * raise the type.
 */
using System;

namespace SolviRia.FinalBuilderServer.Logging
{
    [Serializable]
    public class Entry
    {
        #region Fields (6) 

        private string _Message;
        private EntryType _Type;
        private readonly string _Source;
        private DateTime _Date;
        private int _repeatCount;
        private DateTime _firstOccurrence;

        #endregion Fields 

        #region Constructors (1) 

        public Entry(string source, string message, EntryType type)
        {
            _Source = source;
            _Message = message;
            _Type = type;

            _Date = DateTime.Now;
            _firstOccurrence = _Date;
            Importance = EntryImportance.Normal;
            _repeatCount = 1;
        }

        #endregion Constructors 

        #region Properties (5) 

        public DateTime Date
        {
            get { return _Date; }
        }

        public string Message
        {
            get { return GetDisplayMessage(); }
        }

        public string Source
        {
            get { return _Source; }
        }

        public EntryType Type
        {
            get { return _Type; }
        }

        public EntryImportance Importance { get; set; }

        #endregion Properties 

        #region Methods (5) 

        // Public Methods (4) 

        public bool IsDuplicateOf(Entry anotherEntry)
        {
            // Compares the stored text rather than the display text, and ignores date, importance
            // and repeat count. A null entry never matches.
            return (anotherEntry != null)
                   && _Source == anotherEntry._Source
                   && _Message == anotherEntry._Message
                   && _Type == anotherEntry._Type;
        }

        public void MergeContentsOf(Entry anotherEntry)
        {
            if (!IsDuplicateOf(anotherEntry))
                throw new ArgumentException("anotherEntry is not a duplicate of this entry!");

            // Example: this entry at 10:00 with count 1 merges one at 10:05 with count 1. The
            // count becomes 2, Date becomes 10:05 and the first occurrence stays 10:00.
            _repeatCount += anotherEntry._repeatCount;
            if (anotherEntry._Date > _Date)
            {
                _Date = anotherEntry._Date;
                if (_firstOccurrence == DateTime.MinValue || _Date < _firstOccurrence)
                    _firstOccurrence = _Date;
            }
            else if (_firstOccurrence == DateTime.MinValue || anotherEntry._Date < _firstOccurrence)
            {
                _firstOccurrence = anotherEntry._Date;
            }
        }

        internal void AppendContent(string message, EntryType type)
        {
            // The type only escalates by its numeric value, so appending never lowers it. Changing
            // the text or type here also changes which later entries count as duplicates.
            if ((int)type > (int)_Type)
                _Type = type;

            if (!String.IsNullOrEmpty(_Message))
            {
                _Message = _Message + Environment.NewLine + message;
            }
            else
            {
                _Message = message;
            }

        }

        public string GetDisplayMessage()
        {

            // With a count of 3, the text gains a second line saying it repeated 3 times since the
            // first occurrence, in short general date format.
            if (_repeatCount == 1) return _Message;
            else
            {
                return string.Format("{0}\r\nThis message has repeated {1} times since {2:g}.", _Message, _repeatCount, _firstOccurrence);
            }
        }

        public override string ToString()
        {
            return string.Format("[{0}] {1:g}  -  {2}", Source, Date, GetDisplayMessage());
        }

        #endregion Methods 
    }
}
