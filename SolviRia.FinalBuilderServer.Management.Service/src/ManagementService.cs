/*
 * Runs the management logic as a Windows service: starting calls ManagementMain.Initialize and
 * then Start, and stopping calls ManagementMain.Stop only when it reports being initialized.
 */
using System.ServiceProcess;
using System.Diagnostics;

namespace SolviRia.FinalBuilderServer.Management.Service
{
    public class ManagementService : ServiceBase
    {
        public const string Name = "FinalBuilder Server 7 Management Service";
        protected override void OnStart(string[] args)
        {
            base.OnStart(args);
            ManagementMain.Initialize();
            ManagementMain.Start();
            Trace.WriteLine("Service Started.");
        }

        protected override void OnStop()
        {
            base.OnStop();
            // Stop is called only while IsInitialized is true; otherwise only the trace line is
            // written.
            if (ManagementMain.IsInitialized)
            {
                ManagementMain.Stop();
            }
            Trace.WriteLine("Service Stopped.");
        }

        public ManagementService()
        {
            this.ServiceName = Name;
        }
    }
}
