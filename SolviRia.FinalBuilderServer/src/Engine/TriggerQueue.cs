/*
 * Schedules periodic polling of the active triggers of all projects on one background loop. An
 * active trigger sits either in _queue, waiting for its interval to pass, or in _runnerPool as a
 * TriggerRunner testing it. The loop moves due items into the pool, and runner_RunFinished puts
 * them back with a fresh enqueue time. Adding, changing or deleting a project stops all runners
 * and rebuilds the queue. Start begins the loop after construction, and Stop cancels it, wakes it
 * and stops the runners. Build notifications from runners are passed on through BuildTriggered.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Threading;
using SolviRia.FinalBuilderServer.ServerAPI;
using SolviRia.FinalBuilderServer.Logging;


namespace SolviRia.FinalBuilderServer.Engine
{
    class TriggerQueue : IDisposable
    {
        #region Fields

        /// <summary>
        /// Guards _queue, _runnerPool and the default interval, which the loop thread, finishing or
        /// firing runner threads and project event handlers all touch.
        /// </summary>
        private readonly object _lock = new object();
        /// <summary>
        /// Holds items waiting for their polling interval; an item leaves when a runner is created
        /// for it, and a new item is added when that runner finishes.
        /// </summary>
        private readonly OrderedList<TriggerQueueItem> _queue;
        private BackgroundWorker _worker;
        private readonly List<TriggerRunner> _runnerPool;
        private readonly ProjectCollection _projects;
        /// <summary>
        /// Lets Stop cut the loop's sleep short; it is auto-reset, so each Set releases one wait.
        /// </summary>
        private readonly AutoResetEvent _waitEvent;
        private int _defaultPollingInterval;

        #endregion

        #region Constructor

        public TriggerQueue(ProjectCollection projects, int defaultPollingInterval)
        {
            _queue = new OrderedList<TriggerQueueItem>();
            _runnerPool = new List<TriggerRunner>();
            _waitEvent = new AutoResetEvent(false);
            DefaultPollingInterval = defaultPollingInterval;
            _projects = projects;
            _projects.ProjectAdded += _projects_ProjectChanged;
            _projects.ProjectChanged += _projects_ProjectChanged;
            _projects.ProjectDeleted += _projects_ProjectChanged;
            _worker = new BackgroundWorker {WorkerSupportsCancellation = true};
            _worker.DoWork += _worker_DoWork;
            // Runs after the event subscriptions, so the queue is already filled from the current
            // projects when Start is called.
            InitialiseQueue();
        }

        #endregion

        #region Properties

        /// <summary>
        /// Read by GetInterval only when items are built, so changing it does not alter the
        /// intervals of items already queued.
        /// </summary>
        public int DefaultPollingInterval {
            get { return _defaultPollingInterval; }
            set
            {
                lock (_lock)
                {
                    _defaultPollingInterval = value;
                }
            }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Dispose of the queue.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            // Checking _worker makes a second call do nothing; the finalizer passes false and so
            // releases nothing.
            if (disposing && _worker != null)
            {
                _worker.DoWork -= _worker_DoWork;
                _worker.Dispose();
                _worker = null;
                _projects.ProjectAdded -= _projects_ProjectChanged;
                _projects.ProjectChanged -= _projects_ProjectChanged;
                _projects.ProjectDeleted -= _projects_ProjectChanged;
            }
        }

        ~TriggerQueue()
        {
            Dispose(false);
        }

        /// <summary>
        /// Stops the runners, clears the queue and adds the active triggers to it.
        /// </summary>
        private void InitialiseQueue()
        {
            // Runners are cancelled first, so their later RunnerFinished reports no re-enqueue and
            // they add no items beside the rebuilt ones.
            StopRunners();
            lock (_lock)
            {
                _queue.Clear();
                foreach (var project in _projects)
                {
                    foreach (var trigger in project.Triggers)
                    {
                        // Inactive triggers are left out and come back only on a later rebuild.
                        if (trigger.Active)
                        {
                            _queue.Add(new TriggerQueueItem(project, trigger, GetInterval(project, trigger)));
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Gets the polling interval considering the three values:
        /// trigger, project, and default.
        /// </summary>
        private int GetInterval(ProjectDef project, TriggerDef trigger)
        {
            int interval;
            // Zero means unset at each level. For example, trigger 0, project 30000 and default
            // 60000 gives 30000, while trigger 0 and project 0 gives 60000.
            if (trigger.PollingInterval != 0)
            {
                interval = trigger.PollingInterval;
            }
            else if (project.PollingInterval != 0)
            {
                interval = project.PollingInterval;
            }
            else
            {
                interval = DefaultPollingInterval;
            }
            return interval;
        }

        #endregion

        #region Public Methods

        public event TriggeredEventHandler BuildTriggered;

        public void Start()
        {
            _worker.RunWorkerAsync();
        }

        public void Stop()
        {
            // CancellationPending stays set once cancelled, so a repeated Stop does nothing.
            if (!_worker.CancellationPending)
            {
                _worker.CancelAsync();
                // Wakes the loop from WaitOne so it sees the cancellation without sleeping out its
                // interval.
                _waitEvent.Set();
                StopRunners();
            }
        }
        #endregion

        #region Private Wrapper Methods

        /// <summary>
        /// Stops (kills) all currently running runners in the runner pool.
        /// </summary>
        private void StopRunners()
        {
            lock (_lock)
            {
                foreach (var runner in _runnerPool)
                {
                    runner.Stop();
                }
                // Runners are dropped from the pool here; when they finish, the Remove in
                // runner_RunFinished finds nothing and they are only disposed.
                _runnerPool.Clear();
            }
        }

        #endregion

        #region Event Handlers

        private void _worker_DoWork(object sender, DoWorkEventArgs e)
        {
            // One snapshot list is reused, and it is cleared on each pass.
            var workingQueue = new List<TriggerQueueItem>();
            while (!_worker.CancellationPending)
            {
                try
                {
                    double interval;
                    TriggerRunner runner = null;

                    // The sleep length is the first queued item's interval plus 1%, so a 60000 ms
                    // interval gives a 60600 ms wait. With an empty queue the loop waits 10000 ms.
                    if (_queue.Count > 0)
                    {
                        // 1% tolerance
                        interval = _queue[0].PollingInterval * 1.01;
                    }
                    else
                    {
                        interval = 10000;
                    }

                    // Make copy of queue to prevent it from modification 
                    // when running enumeration
                    lock (_lock)
                    {
                        workingQueue.Clear();
                        // The snapshot is taken under the lock, so rebuilds and re-enqueues from
                        // other threads can change _queue while the copy is walked.
                        workingQueue.AddRange(_queue);
                    }

                    // Loop queue and execute runners for elapsed items.
                    foreach (var item in workingQueue)
                    {
                        Console.WriteLine(string.Format("Queue contains {0} items.", workingQueue.Count));
                        // An item is due once its enqueue time plus its interval has passed. With
                        // a 30000 ms interval, an item enqueued 20 s ago is not yet due, but one
                        // enqueued 31 s ago is.
                        if (item.EnqueueTime.AddMilliseconds(item.PollingInterval) <= DateTime.Now)
                        {
                            // skip triggers whose last polling failed within the last 10 minutes.
                            if (item.Trigger.LastErrored == null ||
                                item.Trigger.LastErrored < DateTime.Now.AddMinutes(-10))
                            {
                                // Items skipped for a recent error stay in _queue and are checked
                                // again on each pass until ten minutes have passed since
                                // LastErrored.
                                lock (_lock)
                                {
                                    // A rebuild since the snapshot may have dropped this item.
                                    if (!_queue.Remove(item))
                                    {
                                        continue;
                                    }
                                    // Removing the item before starting the runner keeps one
                                    // trigger from being queued and running at once; it returns to
                                    // _queue only through runner_RunFinished.
                                    runner = new TriggerRunner(item.Project, item.Trigger);
                                    runner.RunnerFinished += runner_RunFinished;
                                    runner.BuildTriggered += runner_BuildTriggered;
                                    _runnerPool.Add(runner);
                                    // The runner starts inside the lock, so it is already in the
                                    // pool before runner_RunFinished, which needs the same lock,
                                    // can handle its completion.
                                    runner.Start();
                                }
                            }
                        }
                    }
                    workingQueue.Clear();
                    Console.WriteLine("Sleeping for " + interval);
                    // The timeout is in milliseconds, and Set from Stop ends it early.
                    _waitEvent.WaitOne((int)interval);
                }
                catch (Exception exc)
                {
                    // The error is logged and the loop carries on, so one failing pass does not
                    // end polling.
                    var message = string.Format(
                        "An unexpected error occurred in the trigger queue. Please report this error to support@product-support.example.\r\n\r\n{0}", exc);
                    Console.WriteLine(message);
                    Entry logEntry = new Entry("FinalBuilder Server", message, EntryType.Error);
                    ApplicationLogging.Instance.Entries.Add(logEntry);
                }
            }
        }

        /// <summary>
        /// Reinitialises the queue when a project is added, changed or deleted.
        /// </summary>
        void _projects_ProjectChanged(object sender, ProjectEventArgs e)
        {
            // Any project change rebuilds the whole queue and resets every enqueue time to now, so
            // pending polls are pushed back by a full interval.
            InitialiseQueue();
        }

        /// <summary>
        /// Removes completed trigger from runner collection.
        /// </summary>
        private void runner_RunFinished(object sender, TriggeredEventArgs e)
        {
            lock (_lock)
            {
                var runner = sender as TriggerRunner;
                if (runner != null)
                {
                    runner.BuildTriggered -= runner_BuildTriggered;
                    runner.RunnerFinished -= runner_RunFinished;
                    // Remove returns false for runners that StopRunners already cleared, and the
                    // runner is disposed either way.
                    _runnerPool.Remove(runner);
                    runner.Dispose();
                    runner = null;
                }
                // remember to re-enqueue trigger if required (normal behaviour)
                if (e.ReEnque)
                {
                    // The new item gets a fresh enqueue time and an interval recomputed from
                    // current settings, so the next poll comes one interval after this run
                    // finished.
                    _queue.Add(new TriggerQueueItem(e.Project, e.Trigger, GetInterval(e.Project, e.Trigger)));
                }
            }
        }

        private void runner_BuildTriggered(object sender, TriggeredEventArgs e)
        {
            lock (_lock)
            {
                // Subscribers run on the runner's thread while the lock is held, so queue changes
                // wait until they return.
                if (BuildTriggered != null)
                {
                    BuildTriggered(sender, e);
                }
            }
        }

        #endregion
    }
}
