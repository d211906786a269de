/*
 * Holds the process-wide list of server proxies that ServicePoller walks. The list is guarded by
 * locking on itself, and readers get a copy.
 */
using System.Collections.Generic;
using FinalBuilderServer.Notification.Configuration;

namespace FinalBuilderServer.Notification.Service
{
    /// <summary>
    /// The servers being polled, one proxy per configured server.
    /// </summary>
    internal sealed class ServiceRegistry
    {
        private static readonly ServiceRegistry _instance = new ServiceRegistry();
        private readonly List<ServiceProxy> _services = new List<ServiceProxy>();

        internal static ServiceRegistry Instance
        {
            get { return _instance; }
        }

        internal ServiceProxy[] Services
        {
            // Returning a copy lets the poller loop over the servers while Clear or Register run
            // on another thread.
            get { lock (_services) return _services.ToArray(); }
        }

        internal void Clear()
        {
            lock (_services) _services.Clear();
        }

        internal void Register(ServerDescription description)
        {
            // Each call makes a new proxy, so registering the same description twice polls that
            // server twice. Re-registering without Clear keeps the old proxies as well.
            lock (_services) _services.Add(new ServiceProxy(description));
        }
    }
}
