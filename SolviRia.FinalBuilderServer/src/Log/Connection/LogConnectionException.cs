/*
 * Exception for a failed log connection. Because it derives from CommunicationException, callers
 * can catch it together with other communication errors, and its protected constructor rebuilds it
 * during deserialization.
 */
using System;
using System.Runtime.Serialization;
using SolviRia.FinalBuilderServer.ServerAPI.Exceptions;
using SmartAssembly.Attributes;

namespace SolviRia.FinalBuilderServer.Log.Connection
{
	[DoNotObfuscateType]
	[Serializable]
	public class LogConnectionException : CommunicationException
	{
		public LogConnectionException(string message) : base(message) { }
		public LogConnectionException(string message, Exception inner) : base(message, inner) { }

		protected LogConnectionException(
			SerializationInfo info,
			StreamingContext context)
			: base(info, context) {
		}
	}
}
