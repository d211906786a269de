/*
 * Static wrappers over System.ServiceProcess for checking, querying, starting, stopping and
 * restarting a Windows service by name. Each action opens its own ServiceController, disposes it
 * afterwards and acts only if the current status allows it, so a Start on a running service, for
 * example, does nothing. The helpers share no state.
 */
using System;
using System.ServiceProcess;

namespace FinalBuilderServer.Configuration.Services
{
    public static class ServiceHelper
    {
        public static bool Exists(string name)
        {
            ServiceController[] services = ServiceController.GetServices();

            foreach (ServiceController service in services)
            {
                // The comparison ignores case, so "MyService" and "myservice" match.
                if (String.Equals(service.ServiceName, name, StringComparison.InvariantCultureIgnoreCase))
                    return true;
            }

            return false;
        }

        public static ServiceControllerStatus GetStatus(string name)
        {
            using (ServiceController controller = new ServiceController(name))
            {
                return controller.Status;
            }
        }

        public static void Start(string name)
        {
            using (ServiceController controller = new ServiceController(name))
            {
                // Only a Stopped service is started, and Start returns without waiting, so the
                // service may still be StartPending afterwards.
                if (controller.Status == ServiceControllerStatus.Stopped)
                    controller.Start();
            }
        }

        public static void Stop(string name)
        {
            using (ServiceController controller = new ServiceController(name))
            {
                if (controller.Status == ServiceControllerStatus.Running || 
                    controller.Status == ServiceControllerStatus.Paused)
                    controller.Stop();
            }
        }

        public static void Restart(string name)
        {
            using (ServiceController controller = new ServiceController(name))
            {
                // A Stopped or Paused service is left as it is; the wait between Stop and Start
                // has no timeout, so this blocks until the service has stopped.
                if (controller.Status == ServiceControllerStatus.Running)
                {
                    controller.Stop();
                    // wait for the service to stop
                    controller.WaitForStatus(ServiceControllerStatus.Stopped);
                    controller.Start();
                }
            }
        }
    }
}
