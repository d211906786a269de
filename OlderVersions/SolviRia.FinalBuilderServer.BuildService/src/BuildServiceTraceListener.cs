/*
 * Console listener for -console runs: WriteLine adds a "Trace: " prefix, while Write passes
 * partial text through unchanged.
 */
using System;
using System.Diagnostics;
using System.Globalization;

namespace SolviRia.FinalBuilderServer.BuildService
{
	public class BuildServiceTraceListener : TraceListener
	{
		#region Methods

		public override void Write(string message)
		{
			Console.Write(message);
		}

		public override void WriteLine(string message)
		{
			Console.WriteLine(string.Format(CultureInfo.InvariantCulture, "Trace: {0}", message));
		}
		#endregion
	}
}
