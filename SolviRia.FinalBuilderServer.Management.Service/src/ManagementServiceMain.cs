/*
 * Entry point for the management executable. With no arguments it hands a ManagementService to the
 * Service Control Manager. With arguments, the first one picks a mode, compared
 * case-insensitively: install or uninstall the service, run the same Initialize, Start and Stop
 * sequence interactively on the console, reset the configuration, or reset a user through
 * ManagementMain.ResetUser. Recovery checks the installed service by ManagementService.Name, stops
 * it if needed, and restarts it afterwards; it always ends the process with an explicit exit code.
 */
using System;
using System.ServiceProcess;
using System.Diagnostics;
using SolviRia.FinalBuilderServer.Common;
using System.Reflection;
using System.Globalization;

namespace SolviRia.FinalBuilderServer.Management.Service
{
    [SmartAssembly.Attributes.DoNotObfuscateType]
    public static class ManagementServiceMain
    {
        /// <summary>
        /// Process exit codes passed to Environment.Exit: zero for success, one for any failure.
        /// </summary>
        private const int errSuccess = 0;
        private const int errFailed = 1;

        public static void Main(string[] args)
        {
            if ((args != null) && (args.Length > 0))
            {
                string arg = args[0];
                string servicePath = Assembly.GetExecutingAssembly().Location;
                try
                {
                    // Only args[0] picks the mode. For example, "-INSTALL" matches here, and any
                    // arguments after it are ignored.
                    if (String.Compare(arg, "-install", true, CultureInfo.InvariantCulture) == 0)
                    {
                        ManagementServiceInstaller.Install(servicePath);
                        Console.WriteLine("Service successfully installed");
                    }
                    else if (String.Compare(arg, "-uninstall", true, CultureInfo.InvariantCulture) == 0)
                    {
                        ManagementServiceInstaller.Uninstall(servicePath);
                        Console.WriteLine("Service successfully uninstalled");
                    }
                    else if (String.Compare(arg, "-console", true, CultureInfo.InvariantCulture) == 0)
                    {
                        Console.WriteLine("FinalBuilder Server Management Service - Console");
                        InitialiseTrace();
                        try
                        {
                            ManagementMain.Initialize();
                            ManagementMain.Start();
                            // Blocks until the console delivers input, which keeps the service
                            // logic running in this process until a key and return are entered.
                            Console.Read();
                            if (ManagementMain.IsInitialized)
                            {
                                ManagementMain.Stop();
                            }
                        }
                        catch (Exception ex)
                        {
                            // The exception is printed and the console waits for input again, so
                            // the error can be read before the process ends.
                            Console.WriteLine(ex);
                            Console.Read();
                        }
                    }
                    else if (String.Compare(arg, "-reset", true, CultureInfo.InvariantCulture) == 0)
                    {
                        Console.WriteLine("Press any key to reset configuration...");
                        Console.ReadLine();
                        Console.WriteLine("Resetting Configuration...");
                        try
                        {
                            ManagementMain.ResetConfiguration();
                        }
                        catch (Exception ex)
                        {
                            Console.WriteLine(ex);
                            Console.Read();
                        }
                    }
                    else if (String.Compare(arg, "-recover", true, CultureInfo.InvariantCulture) == 0)
                    {
                        RecoverUser(args);
                    }
                    else
                    {
                        // The process ends here with exit code 1; the outer catch does not run,
                        // because Environment.Exit does not return.
                        Console.Error.WriteLine("Invalid arguments. Use \"-recover <username>\" to recover a locked-out service.");
                        Environment.Exit(errFailed);
                    }
                }
                catch (Exception ex)
                {
                    // Install, uninstall and recover failures that throw end up here. Only the
                    // message is printed, and the process then returns normally.
                    Console.WriteLine("Failure: " + ex.Message);
                }
            }
            else
            {
                // With no arguments, the process is assumed to have been launched by the Service
                // Control Manager. ServiceBase.Run blocks until the service stops.
                ServiceBase[] ServicesToRun;
                ServicesToRun = new ServiceBase[] { new ManagementService() };
                ServiceBase.Run(ServicesToRun);
            }
        }

        /// <summary>
        /// Because of Conditional("TRACE"), calls to this method are removed from builds without
        /// the TRACE symbol. Clearing the listeners removes the default listener, so trace output
        /// goes only to the console listener.
        /// </summary>
        [Conditional("TRACE")]
        private static void InitialiseTrace()
        {
            Trace.Listeners.Clear();
            Trace.Listeners.Add(new ManagementServiceTraceListener());
            Trace.WriteLine("Trace output redirected to console");
        }

        private static void RecoverUser(string[] args)
        {
            // Two shapes are accepted: "-recover <user>" or "-recover <user> -ignoreservice". The
            // third argument is compared exactly, so "-IgnoreService" is rejected, unlike the
            // case-insensitive mode switch in Main.
            if (args.Length != 2)
            {
                if ((args.Length != 3) || ((args[2] != "-ignoreservice")))
                {
                    Console.Error.WriteLine("Invalid usage: Syntax is -recover <username>");
                    Environment.Exit(errFailed);
                }
            }

            Console.WriteLine("FinalBuilder Server Management Service Recovery Console");
            Console.WriteLine();

            // After the check above, three arguments can only mean that -ignoreservice was given.
            bool ignoreservice = (args.Length == 3);

            bool serviceWasRunning = false;

            // When the service is ignored, no controller is created; a using statement over null
            // is allowed, and Dispose is simply skipped.
            using (ServiceController controller = ignoreservice ? null : new ServiceController(ManagementService.Name))
            {
                if (controller != null)
                {
                    // Stopped is only a default. If the status query throws, the process exits, so
                    // the default never decides whether the service is stopped.
                    ServiceControllerStatus status = ServiceControllerStatus.Stopped;
                    try
                    {
                        status = controller.Status;
                    }
                    catch (InvalidOperationException e)
                    {
                        Console.Error.WriteLine("Failed to query FB Server Management Service Status: " + e.Message);
                        Console.Error.WriteLine();
                        Console.Error.WriteLine("You may need to reinstall FinalBuilder Server, or use the Recovery Console with the -ignoreservice option.");
                        Environment.Exit(errFailed);
                    }


                    // Any status other than Stopped, such as Running, Paused or a pending state,
                    // counts as running and triggers a stop request.
                    if (status != ServiceControllerStatus.Stopped)
                    {
                        serviceWasRunning = true;
                        Console.Out.WriteLine("The Management Service is currently running. Stopping the service...");
                        try
                        {
                            controller.Stop();
                        }
                        catch (InvalidOperationException e)
                        {
                            Console.Error.WriteLine("The Management Service could not be stopped. " + e.Message);
                            Console.Error.WriteLine("Please stop the FinalBuilder Server Management Service from the Services application and then try again.");
                            Environment.Exit(errFailed);
                        }
                    }
                }

                string user = args[1];

                Console.Out.WriteLine("Will reset password and assign full Administrator privileges for user \"{0}\"", user);
                Console.WriteLine();
                Console.Out.WriteLine("Please enter a new password for user \"{0}\" and press return:", user);
                // Whatever line is typed becomes the new password and is passed as-is; if input is
                // at end of stream, ReadLine returns null.
                string password = Console.ReadLine();

                try
                {
                    // Any exception from the reset ends the process with exit code 1, before the
                    // service is restarted. If the service was stopped above, it stays stopped.
                    ManagementMain.ResetUser(user, password);
                }
                catch (Exception e)
                {
                    Console.Error.WriteLine("Failed to reset user {0}:", user);
                    Console.Error.WriteLine(e.ToString());
                    Environment.Exit(errFailed);
                }
                Console.Out.WriteLine("User reset.");

                // The service is restarted only if this routine stopped it, so a service that was
                // already stopped stays stopped.
                if (serviceWasRunning && controller != null)
                {
                    try
                    {
                        controller.Start();
                    }
                    catch (InvalidOperationException)
                    {
                        Console.Error.WriteLine("Failed to restart service!");
                        Environment.Exit(errFailed);
                    }
                }
            }


            // Exits explicitly with code 0, so control never returns to Main after a successful
            // recovery.
            Environment.Exit(errSuccess);
        }
    }
}
