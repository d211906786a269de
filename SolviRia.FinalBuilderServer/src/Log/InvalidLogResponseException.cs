/*
 * Exception signalling that a log response could not be accepted. It adds no data of its own to
 * Exception and keeps the standard constructors, including the protected one used for
 * deserialization.
 */
using System;
using System.Runtime.Serialization;
using SmartAssembly.Attributes;

namespace SolviRia.FinalBuilderServer.Log
{
	[DoNotObfuscateType]
	[Serializable]
	public class InvalidLogResponseException : Exception
	{
		public InvalidLogResponseException() { }

		public InvalidLogResponseException(string message) : base(message) { }
		public InvalidLogResponseException(string message, Exception inner) : base(message, inner) { }

		protected InvalidLogResponseException(
			SerializationInfo info,
			StreamingContext context)
			: base(info, context) {
		}
	}
}
