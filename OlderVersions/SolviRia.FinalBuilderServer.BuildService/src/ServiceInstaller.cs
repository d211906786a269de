/*
 * Installs or removes a Windows service by running a ProjectInstaller inside a
 * TransactedInstaller, with the service path passed as an /assemblypath argument. Install keeps a
 * state dictionary and rolls back on failure, while Uninstall passes no saved state.
 */
using System;
using System.Collections.Generic;
using System.Configuration.Install;
using System.ServiceProcess;
using System.Collections;
namespace SolviRia.FinalBuilderServer.BuildService
{
    public static class ServiceInstaller
    {
        public static void Install(string ServicePath)
        {
            using (TransactedInstaller transactedInstaller = new TransactedInstaller())
            {
                transactedInstaller.Installers.Add(new ProjectInstaller());
                // InstallContext parses each "/name=value" argument into its Parameters, so a path
                // such as C:\svc\Build.exe becomes the assemblypath parameter.
                string parameter = String.Format("/assemblypath={0}", ServicePath); //'uses  assemblypath switch [VS864959]
                // A null log file path means no install log file is written.
                InstallContext context = new InstallContext(null, new string[] { parameter });
                transactedInstaller.Context = context;
                // Install records its changes here, and Rollback needs this same dictionary to
                // undo them.
                IDictionary state = new Hashtable();
                try
                {
                    transactedInstaller.Install(state);
                }
                catch
                {
                    transactedInstaller.Rollback(state);
                    // Rethrowing after the rollback lets the caller see the original failure.
                    throw;
                }
            }
        }

        public static void Uninstall(string ServicePath)
        {
            using (TransactedInstaller transactedInstaller = new TransactedInstaller())
            {
                transactedInstaller.Installers.Add(new ProjectInstaller());
                string parameter = String.Format("/assemblypath={0}", ServicePath); //'uses  assemblypath switch [VS864959]
                InstallContext context = new InstallContext(null, new string[] { parameter });
                transactedInstaller.Context = context;
                try
                {
                    transactedInstaller.Uninstall(null);
                }
                catch
                {
                    throw;
                }
            }
        }
    }




}//end namespace
