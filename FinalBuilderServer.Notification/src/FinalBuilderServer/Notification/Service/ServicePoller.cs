/*
 * Polls every server in ServiceRegistry. A threading timer calls UpdateAll, which queues one
 * thread-pool work item per server. Each work item locks its proxy, runs Update, and raises
 * ServiceChanged only while a timer exists. Handlers therefore run on pool threads, possibly for
 * several servers at once, but never twice at once for the same proxy.
 */
using System;
using System.Threading;

namespace FinalBuilderServer.Notification.Service
{
    /// <summary>
    /// Updates the registered servers on a timer and raises ServiceChanged, on a worker thread,
    /// after each update. Nothing is raised once stopped.
    /// </summary>
    internal sealed class ServicePoller : IDisposable
    {
        private Timer _timer;

        internal event EventHandler<ServiceChangedEventArgs> ServiceChanged;

        internal void Start(int interval)
        {
            // Stopping first means a second Start replaces the timer rather than leaving the old
            // one firing as well.
            Stop();
            // A due time of 0 runs the first poll at once. Interval is the period in milliseconds
            // between later polls.
            _timer = new Timer(delegate { UpdateAll(); }, null, 0, interval);
        }

        internal void Stop()
        {
            if (_timer != null)
            {
                _timer.Dispose();
                _timer = null;
            }
        }

        internal void UpdateAll()
        {
            foreach (ServiceProxy service in ServiceRegistry.Instance.Services)
            {
                ForceUpdate(service);
            }
        }

        internal void ForceUpdate(ServiceProxy service)
        {
            ThreadPool.QueueUserWorkItem(delegate
            {
                // Locking the proxy keeps a timer poll and a forced poll of the same server from
                // running Update together; the second one waits its turn.
                lock (service)
                {
                    service.Update();
                    // The timer check means an update that finishes after Stop, or one forced
                    // before any Start, raises nothing.
                    if (_timer != null && ServiceChanged != null)
                        ServiceChanged(this, new ServiceChangedEventArgs(service));
                }
            });
        }

        public void Dispose()
        {
            Stop();
        }
    }
}
