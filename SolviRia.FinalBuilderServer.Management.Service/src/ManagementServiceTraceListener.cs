/*
 * Sends trace output to the console. Write passes text through unchanged, while WriteLine adds a
 * prefix: "Service Started." prints as "Trace: Service Started."
 */
using System.Diagnostics;
using SmartAssembly.Attributes;
using System;
using System.Globalization;

namespace SolviRia.FinalBuilderServer.Management.Service
{
    public class ManagementServiceTraceListener : TraceListener
    {

        public override void Write(string message)
        {
            Console.Write(message);
        }

        public override void WriteLine(string message)
        {
            Console.WriteLine(string.Format(CultureInfo.InvariantCulture, "Trace: {0}", message));
        }
    }
}
