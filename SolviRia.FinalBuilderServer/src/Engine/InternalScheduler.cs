/*
 * Runs work items on one BackgroundWorker loop. Each pass executes every item whose CanExecute is
 * true, then sleeps until the soonest TimeRemaining among all items or until the wait event is
 * signalled. AddWorkItem and Stop set that event to wake the loop early. The item list is shared
 * with the loop under a lock, and Start must run before Stop, which blocks until the loop exits.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.ComponentModel;
using SolviRia.FinalBuilderServer.Logging;

namespace SolviRia.FinalBuilderServer.Engine
{
    class InternalScheduler : IDisposable
    {
        private readonly List<WorkItem> _workItems;
        private BackgroundWorker _worker;
        private readonly AutoResetEvent _waitEvent;

        #region IDisposable Members

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        #endregion

        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (_worker != null)
                {
                    _worker.Dispose();
                    _worker = null;
                }
            }
        }

        ~InternalScheduler()
        {
            Dispose(false);
        }

        public InternalScheduler()
        {
            _workItems = new List<WorkItem>();
            _waitEvent = new AutoResetEvent(false);

            _worker = new BackgroundWorker();
            _worker.WorkerSupportsCancellation = true;
            _worker.DoWork += new DoWorkEventHandler(PeformWork);
            
        }

        private void PeformWork(object sender, DoWorkEventArgs e)
        {
            while (!_worker.CancellationPending)
            {
                TimeSpan sleepTime = TimeSpan.MaxValue;

                WorkItem[] items;
                // A snapshot is taken under the lock, so AddWorkItem can add items while this pass
                // runs unlocked; new items are picked up on the next pass.
                lock (_workItems)
                    items = _workItems.ToArray();

                foreach (WorkItem workItem in items)
                {
                    if (workItem.CanExecute)
                    {
                        // A failing item is logged and the loop moves on to the next item.
                        try
                        {
                            workItem.ExecuteItem();
                            Logging.Log.Write.Debug("Scheduler", "Executing work item: " + workItem.Name);
                        }
                        catch (Exception ex)
                        {
                            Logging.Log.Write.Error("Scheduler", "An error occured while executing '{0}'. {1}", workItem.Name, ex.Message);
                        }
                    }

                    if (sleepTime > workItem.TimeRemaining)
                        sleepTime = workItem.TimeRemaining;
                }

                // Waits for the smallest remaining time; for example, items due in 30 s and 5 s
                // give 5000 ms. A negative time becomes 1 ms, and with no items TimeSpan.MaxValue
                // is capped at int.MaxValue ms.
                _waitEvent.WaitOne(sleepTime.TotalMilliseconds < 0 ? 1 : (int)Math.Min(sleepTime.TotalMilliseconds, int.MaxValue), false);
            }
        }

        public void AddWorkItem(WorkItem item)
        {
            lock (_workItems)
                _workItems.Add(item);
            // An AutoResetEvent stays set if the loop isn't waiting, so its next wait returns at
            // once and the new item is seen without delay.
            _waitEvent.Set();
        }

        public void Stop()
        {
            _worker.CancelAsync();
            // Setting the event ends the current wait at once, so the loop checks
            // CancellationPending without waiting out its sleep.
            _waitEvent.Set();
            while (_worker.IsBusy)
            {
                Thread.Sleep(100);
            }
        }

        public void Start()
        {
            _worker.RunWorkerAsync();
        }
    }
}
