/*
 * Sends each log call to a fixed array of loggers, passing source, format and arguments unchanged
 * so each logger formats the text itself. Debug calls first go through the DebugMessage event,
 * which can drop them; the other levels are never filtered.
 */
using System;
using System.ComponentModel;

namespace SolviRia.FinalBuilderServer.Logging
{
    /// <summary>Raised before a debug message is written; cancelling it drops the message.</summary>
    public class DebugMessageEventArgs : CancelEventArgs
    {
    }

    /// <summary>Hands every message to each of its loggers in turn.</summary>
    public class CompositeLogger : ILogger
    {
        private readonly ILogger[] _Loggers;

        public event EventHandler<DebugMessageEventArgs> DebugMessage;

        public CompositeLogger(ILogger[] loggers)
        {
            // A null array becomes empty, so every call then does nothing.
            _Loggers = loggers ?? new ILogger[0];
        }

        public void Debug(string source, string format, params object[] args)
        {
            // Copying the delegate first means a handler removed between the check and the call
            // cannot leave a null to invoke.
            EventHandler<DebugMessageEventArgs> handler = DebugMessage;
            if (handler != null)
            {
                var e = new DebugMessageEventArgs();
                handler(this, e);
                // One shared args object goes to every handler, so a handler that sets Cancel
                // drops the message for all loggers, and a later handler could clear it again.
                if (e.Cancel)
                    return;
            }
            foreach (ILogger logger in _Loggers)
                logger.Debug(source, format, args);
        }

        public void Information(string source, string format, params object[] args)
        {
            foreach (ILogger logger in _Loggers)
                logger.Information(source, format, args);
        }

        public void Warning(string source, string format, params object[] args)
        {
            foreach (ILogger logger in _Loggers)
                logger.Warning(source, format, args);
        }

        public void Error(string source, string format, params object[] args)
        {
            foreach (ILogger logger in _Loggers)
                logger.Error(source, format, args);
        }
    }
}
