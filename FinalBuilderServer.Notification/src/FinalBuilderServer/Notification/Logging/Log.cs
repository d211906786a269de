/*
 * Keeps a bounded in-memory list of log lines behind a shared instance and raises MessageReceived
 * for each line it accepts. Add does nothing unless the EnableLogging setting is on, the
 * formatting overload funnels into the plain Add, and Messages hands out a copy of the list.
 */
using System;
using System.Collections.Generic;
using SolviRia.FinalBuilderServer.Notification.Properties;

namespace FinalBuilderServer.Notification.Logging
{
    public class Log
    {
        #region static fields
        /// <summary>
        /// Created once when the type is first used; the constructor is also public, and a
        /// separately made Log keeps its own list and subscribers.
        /// </summary>
        private static Log _instance = new Log();
        #endregion

        #region private fields
        private List<String> _messages;
        private const Int32 Max_Entries = 1000;
        #endregion

        #region public properties
        public static Log Instance
        {
            get { return _instance; }
        }
        #endregion

        #region event handlers
        public event EventHandler<LoggingEventArgs> MessageReceived;

        #endregion

        #region private fields
        private Object _messageLock = new Object();
        #endregion

        #region constructors
        public Log()
        {
            _messages = new List<string>();
        }
        #endregion

        #region public methods
        public void Add(String message)
        {
            if (Settings.Default.EnableLogging)
            {
                lock (_messageLock)
                {
                    // The oldest line is dropped only once the count is above 1000, so the list
                    // settles at 1001 lines: at 1001 one is removed and one added.
                    if (_messages.Count > Max_Entries)
                    {
                        _messages.RemoveAt(0);
                    }
                    _messages.Add(message);
                }
                // Raised after the lock is released, on the calling thread, so subscribers run
                // without holding it.
                OnMessageReceived(message);
            }
        }

        public void Add(String format, params Object[] args)
        {
            try
            {
                Add(String.Format(format, args));
            }
            catch (FormatException)
            {
                //do this for safety incase someone miss formats this
                Add(format);
            }
        }
        #endregion

        #region public properties

        public String[] Messages
        {
            get { return _messages.ToArray(); }
        }
        #endregion

        #region protected event handlers
        protected void OnMessageReceived(String message)
        {
            if (MessageReceived != null)
            {
                MessageReceived(this, new LoggingEventArgs(message));
            }
        }
        #endregion
    }

    public class LoggingEventArgs : EventArgs
    {
        public String Message { get; private set; }
        public LoggingEventArgs(String message) { Message = message; }
    }
}
