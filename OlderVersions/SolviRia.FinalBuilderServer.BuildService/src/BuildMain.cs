/*
 * Entry point whose first argument picks the run mode: none hands a BuildService to the service
 * control manager, -install or -uninstall registers or removes the service for this executable,
 * and -console runs the server until Enter is pressed. Optional file tracing is set up before the
 * mode is chosen.
 */
using System;
using System.IO;
using System.Reflection;
using System.ServiceProcess;
using SmartAssembly.Attributes;
using System.Configuration;
using System.Diagnostics;

namespace SolviRia.FinalBuilderServer.BuildService
{
	[DoNotObfuscateType]
	public static class BuildMain
	{
		static void Main(string[] args)
		{
			EnableFileTraceOutput();

			if (args.Length == 0)
			{
				// Start as a service.
				ServiceBase[] ServicesToRun = new ServiceBase[] { new BuildService() };
				ServiceBase.Run(ServicesToRun);
				return;
			}
			// Matching ignores case; an unknown switch matches no case, so the process exits
			// without any output.
			string q = args[0].ToLower();
			string ServicePath = Assembly.GetExecutingAssembly().Location;
			try
			{
				switch(q)
				{
					case "-install":
						BuildServiceInstaller.Install(ServicePath);
						Console.WriteLine("Service successfully installed");
						break;
					case "-uninstall":
						BuildServiceInstaller.Uninstall(ServicePath);
						Console.WriteLine("Service successfully uninstalled");
						break;
					case "-console":
						Console.WriteLine("FinalBuilder Server Build Service - Console");

						#region Create console log listener

						// Clearing also drops the file listener added by EnableFileTraceOutput, so
						// console runs trace only to the console.
						Trace.Listeners.Clear();
						Trace.Listeners.Add(new BuildServiceTraceListener());
						try
						{
							ServerMain.Initialise();
							ServerMain.Start();
							Console.ReadLine();
							ServerMain.Stop();
						}
						catch (Exception ex)
						{
							Console.WriteLine(ex.ToString());
							Console.Read();
						}

						#endregion
						break;
				}
			}
			catch(Exception ex)
			{
				Console.WriteLine("Failure: " + ex.Message);
			}
		}

		private static void EnableFileTraceOutput()
		{
			try
			{
				bool boolResult;

				// File tracing is on only when TraceOutput parses as true; a missing or invalid
				// value leaves it off.
				if(ConfigurationManager.AppSettings["TraceOutput"] != null && bool.TryParse(ConfigurationManager.AppSettings["TraceOutput"], out boolResult) && boolResult)
				{
					string traceOutputFilename = Path.Combine(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location),"TraceOutput.txt");
					Trace.Listeners.Add(new TextWriterTraceListener(traceOutputFilename));
					Trace.AutoFlush = true;
				}
			}
			catch(Exception ex)
			{
				Console.WriteLine("Could not configure text writer trace listener. " + ex.Message);
			}
		}
	}
}
