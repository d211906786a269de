/*
 * Raised by LogReply when the logging service answers with its busy marker, so callers can tell a
 * busy service from an error reply; the protected constructor supports serialization.
 */
using System;
using System.Runtime.Serialization;

using SolviRia.FinalBuilderServer.Log.Connection;

namespace SolviRia.FinalBuilderServer.Log
{
    [Serializable]
    public class LogServerBusyException : Exception
    {
        public LogServerBusyException() : base() { }

        public LogServerBusyException(string message) : base(message) { }

        public LogServerBusyException(string message, Exception inner) : base(message, inner) { }

        protected LogServerBusyException(SerializationInfo info, StreamingContext context) : base(info, context) { }
    }
}
