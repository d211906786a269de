/*
 * Base exception for communication failures, extended by subclasses such as
 * LogConnectionException. It offers message and inner-exception constructors plus the protected
 * constructor used for deserialization.
 */
using System;
using System.Runtime.Serialization;
using SmartAssembly.Attributes;

namespace SolviRia.FinalBuilderServer.ServerAPI.Exceptions
{
    [DoNotObfuscateType]
    [Serializable]
    public class CommunicationException : Exception
    {
        public CommunicationException(string message)
            : base(message)
        {
        }

        public CommunicationException(string message, Exception inner)
            : base(message, inner)
        {
        }

        protected CommunicationException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }
    }
}
