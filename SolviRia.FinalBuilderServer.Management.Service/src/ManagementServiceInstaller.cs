/*
 * Registers or removes the management service with the Service Control Manager, using the standard
 * installer framework. Install and Uninstall each wrap one ManagementServiceProjectInstaller in a
 * TransactedInstaller, and pass the executable path through the install context. The project
 * installer holds two child installers: one sets the process account and one sets the service's
 * name, dependencies and start mode.
 */
using System.Configuration.Install;
using System.Collections;
using SolviRia.FinalBuilderServer.Common;
using System.ServiceProcess;
using System.Globalization;
using System.ComponentModel;

namespace SolviRia.FinalBuilderServer.Management.Service
{
    public static class ManagementServiceInstaller
    {
        public static void Install(string servicePath)
        {
            using (TransactedInstaller ti = new TransactedInstaller())
            {
                ti.Installers.Add(new ManagementServiceProjectInstaller());
                // The /assemblypath argument tells the service installers which executable the
                // service entry should launch; Main passes the running assembly's own location
                // here.
                ti.Context = new InstallContext(null, new string[] { string.Format(CultureInfo.InvariantCulture, "/assemblypath={0}", servicePath) });
                Hashtable savedState = new Hashtable();
                try
                {
                    ti.Install(savedState);
                }
                catch
                {
                    // Rollback receives the same state dictionary that Install filled in, so it
                    // can undo whatever steps had already completed; the original exception is
                    // then rethrown to the caller.
                    ti.Rollback(savedState);
                    throw;
                }
            }
        }

        public static void Uninstall(string servicePath)
        {
            using (TransactedInstaller ti = new TransactedInstaller())
            {
                ti.Installers.Add(new ManagementServiceProjectInstaller());
                ti.Context = new InstallContext(null, new string[] { string.Format(CultureInfo.InvariantCulture, "/assemblypath={0}", servicePath) });
                try
                {
                    ti.Uninstall(null);
                }
                catch
                {
                    throw;
                }
            }
        }
    }

    /// <summary>
    /// RunInstaller(true) also lets the standard installutil tool discover this class when it scans
    /// the assembly.
    /// </summary>
    [RunInstaller(true)]
    public class ManagementServiceProjectInstaller : Installer
    {
        private ServiceProcessInstaller serviceProcessInstaller = null;
        private ServiceInstaller serviceInstaller = null;

        public ManagementServiceProjectInstaller()
        {
            CreateInstallers();

        }

        private void CreateInstallers()
        {
            serviceProcessInstaller = new ServiceProcessInstaller();
            serviceProcessInstaller.Account = ServiceAccount.LocalSystem;
            Installers.Add(serviceProcessInstaller);

            serviceInstaller = new ServiceInstaller();
            // The service is registered as depending on the Windows Management Instrumentation
            // service, so the Service Control Manager starts that service first.
            serviceInstaller.ServicesDependedOn = new string[] { "winmgmt" };
            serviceInstaller.Description = "FinalBuilder Server 7 Management Service";
            serviceInstaller.DisplayName = "FinalBuilder Server 7 Management Service";
            // This string equals ManagementService.Name, which RecoverUser uses to find the
            // installed service; if the two differ, that lookup fails.
            serviceInstaller.ServiceName = "FinalBuilder Server 7 Management Service";
            serviceInstaller.StartType = ServiceStartMode.Automatic;
            Installers.Add(serviceInstaller);
        }
    }
}
