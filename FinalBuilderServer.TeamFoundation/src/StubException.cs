/*
 * Error whose message Main prints as-is; the params overload applies string.Format, so ("{0} :
 * {1}", "srv", "denied") gives "srv : denied".
 */
namespace SolviRia.FinalBuilderServer.Triggers.TeamSystemStub
{
	using System;

	using SmartAssembly.Attributes;

	[DoNotObfuscateType]
	 internal class StubException : Exception
	{
		public StubException(string message) : base(message)
		{
		}

		public StubException(string message, Exception innerException) : base(message, innerException)
		{
		}

		public StubException(string message, params object[] args) : base(string.Format(message, args))
		{
		}
	}
}
