/*
 * Hosts the build server as a Windows service, or acts as a command-line tool when given a first
 * argument. With no arguments, Main hands a BuildService to the service controller, whose start,
 * stop and shutdown callbacks drive the shared ServerMain instance, calling Initialise before
 * Start. The -install and -uninstall switches run a transacted installer that registers the
 * service under the Name constant. The -set-impersonate-password switch updates the saved server
 * options, and -console runs the server in the foreground.
 */
using System;
using System.ComponentModel;
using System.ServiceProcess;
using System.Configuration;
using System.Reflection;
using System.Diagnostics;
using System.Configuration.Install;
using SmartAssembly.Attributes;

namespace SolviRia.FinalBuilderServer.BuildService {
	public partial class BuildService : ServiceBase {
		/// <summary>
		/// Used as the runtime service name and as the installed service's name, display name and
		/// description, so changing it changes what the installer registers.
		/// </summary>
		public const string Name = "FinalBuilder Server 7 Build Service";

		public BuildService() {
			InitializeComponent();
			ServiceName = Name;
            // The event source must exist before the event log set up in InitializeComponent
            // writes under it.
            if (!System.Diagnostics.EventLog.SourceExists("FinalBuilder Server")) {
                System.Diagnostics.EventLog.CreateEventSource("FinalBuilder Server", "Application");
            }
		}

		protected override void OnStart(string[] args) {
            ServerMain.Instance.Initialise();
			ServerMain.Instance.Start(args);
		}

		protected override void OnStop() {
			ServerMain.Instance.Stop();
		}

		protected override void OnShutdown() {
			ServerMain.Instance.Stop();
		}
	}

	/// <summary>The Main() method must be excluded from obrfuscation</summary>
	[DoNotObfuscateType()]
	public static class BuildMain {
		/// <summary>
		/// Tracing is set up before any mode runs. Only the first argument selects a mode, compared
		/// case-insensitively, and an unrecognised switch does nothing.
		/// </summary>
		private static void Main(string[] args) {
			EnableFileTraceOutput();
			if (args.Length == 0) {
				ServiceBase[] ServicesToRun;
				ServicesToRun = new ServiceBase[] { new BuildService() };
				ServiceBase.Run(ServicesToRun);
			} else {
				string arg = args[0].ToLower();
				String path = Assembly.GetExecutingAssembly().Location;
				try {
					switch (arg) {
						case "-install":
							BuildServiceInstaller.Install(path);
							Console.WriteLine("Service successfully installed");
							break;
						case "-uninstall":
							BuildServiceInstaller.Uninstall(path);
							Console.WriteLine("Service successfully uninstalled");
							break;
						case "-set-impersonate-password":
							// Needs the switch plus user and password, so three arguments in all.
							// With fewer, only a usage hint is printed and the options stay
							// unchanged.
							if (args.Length < 3) {
								Console.Write("Expected \"Domain\\User\" \"Password\"");
								break;
							}
							SolviRia.FinalBuilderServer.ServerAPI.ServerOptions options = SolviRia.FinalBuilderServer.ServerAPI.ServerOptions.LoadOptions();
							options.Project.ImpersonationUsername = args[1];
							options.Project.SetPassword(args[2]);
							SolviRia.FinalBuilderServer.ServerAPI.ServerOptions.SaveOptions(options);
							Console.WriteLine("Impersonation Password saved");
							break;
						case "-console":
							Console.WriteLine("FinalBuilder Server Build Service - Console");
							// Clearing the listeners also removes any file listener added by
							// EnableFileTraceOutput, so console mode traces only to the console.
							System.Diagnostics.Trace.Listeners.Clear();
							Trace.Listeners.Add(new BuildServiceTraceListener());
							try {
                                ServerMain.Instance.Initialise();
								ServerMain.Instance.Start(args);
								// Blocks until a line is read, so the server keeps running until
								// Enter is pressed.
								Console.ReadLine();
								ServerMain.Instance.Stop();
							} catch (Exception e) {
								Console.WriteLine(e.ToString());
								Console.Read();
							}
							break;
						default:
							break;
					}
				} catch (Exception ex) {
					Console.WriteLine("Failure: " + ex.Message);
				}
			}
		}

		private static void EnableFileTraceOutput() {
			try {
				bool traceOutput;
				// A missing or unparsable setting, or "false", leaves tracing untouched. For
				// example, "True" parses and enables it.
				if (ConfigurationManager.AppSettings["TraceOutput"] != null && bool.TryParse(ConfigurationManager.AppSettings["TraceOutput"], out traceOutput) && traceOutput) {
					// The log file sits beside the executing assembly.
					string logFileName = System.IO.Path.Combine(System.IO.Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location), "TraceOutput.txt");
					Trace.Listeners.Add(new TextWriterTraceListener(logFileName));
					// Each trace line is written to the file immediately.
					Trace.AutoFlush = true;
				}
			} catch (Exception ex) {
				Console.WriteLine("Could not configure text writer trace listener. " + ex.Message);
			}
		}
	}

	[RunInstaller(true)]
	public class BuildServiceProjectInstaller : Installer {
		private ServiceProcessInstaller serviceProcessInstaller;
		private ServiceInstaller serviceInstaller;

		public BuildServiceProjectInstaller() {
			CreateInstallers();
		}

		private void CreateInstallers() {
			serviceProcessInstaller = new System.ServiceProcess.ServiceProcessInstaller();
			// The service runs as LocalSystem, starts automatically and depends on the winmgmt
			// service.
			serviceProcessInstaller.Account = ServiceAccount.LocalSystem;
			Installers.Add(serviceProcessInstaller);

			serviceInstaller = new ServiceInstaller();
			serviceInstaller.ServicesDependedOn = new string[] { "winmgmt" };
			serviceInstaller.Description = BuildService.Name;
			serviceInstaller.DisplayName = BuildService.Name;
			serviceInstaller.ServiceName = BuildService.Name;
			serviceInstaller.StartType = ServiceStartMode.Automatic;
			Installers.Add(serviceInstaller);
		}
	}

	public class BuildServiceTraceListener : TraceListener {
		public override void Write(string message) {
			Console.Write(message);
		}

        public override void WriteLine(string message) {
			// Only whole lines get the "Trace: " prefix. Write passes its text through unchanged.
			Console.WriteLine(String.Format(System.Globalization.CultureInfo.InvariantCulture, "Trace: {0}", message));
		}
	}

	public static class BuildServiceInstaller {
		public static void Install(string ServicePath) {
			using (TransactedInstaller ti = new System.Configuration.Install.TransactedInstaller()) {
				ti.Installers.Add(new BuildServiceProjectInstaller());
				// The /assemblypath parameter tells the installers which executable to register as
				// the service binary.
				string commandLine = String.Format("/assemblypath={0}", ServicePath);
				System.Configuration.Install.InstallContext context = new System.Configuration.Install.InstallContext(null, new string[] { commandLine });
				ti.Context = context;
				System.Collections.Hashtable savedState = new System.Collections.Hashtable();
				try {
					// savedState is filled during the install and passed to Rollback, so completed
					// steps can be undone before the exception is rethrown.
					ti.Install(savedState);
				} catch (Exception) {
					ti.Rollback(savedState);
					throw;
				}
			}
		}

		public static void Uninstall(string ServicePath) {
			using (TransactedInstaller ti = new System.Configuration.Install.TransactedInstaller()) {
				ti.Installers.Add(new BuildServiceProjectInstaller());
				string commandLine = String.Format("/assemblypath={0}", ServicePath);
				System.Configuration.Install.InstallContext context = new System.Configuration.Install.InstallContext(null, new string[] { commandLine });
				ti.Context = context;
				try {
					ti.Uninstall(null);
				} catch (Exception) {
					throw;
				}
			}
		}
	}
}
