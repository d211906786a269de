/*
 * Tests one trigger of one project a single time on a background thread. Start runs the test, and
 * if the trigger reports itself triggered, BuildTriggered carries the test output. For an active
 * trigger, RunnerFinished then follows with a flag telling the owner whether to schedule the
 * trigger again. Stop only requests cancellation: the test itself runs on, but the flag then says
 * not to re-queue.
 */
using System;
using System.ComponentModel;
using SolviRia.FinalBuilderServer.ServerAPI;
using SolviRia.FinalBuilderServer.Triggers;
using SolviRia.FinalBuilderServer.Triggers.Output;
using SolviRia.FinalBuilderServer.Logging;


namespace SolviRia.FinalBuilderServer.Engine
{
    class TriggerRunner : IDisposable
    {
        #region Fields

        private readonly ProjectDef _project;
        public TriggerDef _trigger;
        private BackgroundWorker _worker;

        #endregion

        #region Events

        internal event TriggeredEventHandler BuildTriggered;
        internal event TriggeredEventHandler RunnerFinished;
        #endregion

        #region Constructor

        public TriggerRunner(ProjectDef project, TriggerDef trigger)
        {
            _project = project;
            _trigger = trigger;
            _worker = new BackgroundWorker();
            _worker.WorkerSupportsCancellation = true;
            _worker.DoWork += _worker_DoWork;
        }


        #endregion

        #region Public Methods

        public void Start()
        {
            _worker.RunWorkerAsync();
        }

        public void Stop()
        {
            _worker.CancelAsync();
        }

        #endregion


        #region Private Wrapper Methods

        private void OnBuildTriggered(ITriggerOutput output)
        {
            if (BuildTriggered != null)
            {
                BuildTriggered(this, new TriggeredEventArgs(_project, _trigger, output));
            }
        }

        /// <summary>
        /// Called only from the finally in _worker_DoWork, so the flag reflects any CancelAsync
        /// made by Stop or by the unexpected-error path.
        /// </summary>
        private void OnRunnerFininshed()
        {
            if (RunnerFinished != null)
            {
                bool reQueue = !_worker.CancellationPending; // if worker has cancelled, then don't re-queue
                RunnerFinished(this, new TriggeredEventArgs(_project, _trigger, null, reQueue));
            }
        }

        #endregion

        #region Event Handlers

        /// <summary>
        /// Tests the trigger, checks if the event should be fired.
        /// </summary>
        private void _worker_DoWork(object sender, DoWorkEventArgs e)
        {
            // An inactive trigger raises neither event, so the owner neither re-queues it nor
            // removes it from its pool.
            if (_trigger.Active)
            {
                try
                {
                    try
                    {
                        // Cleared before Test so that IsTriggered reflects only this test.
                        _trigger.ClearTriggered();
                        ITriggerOutput output = _trigger.Test();
                        // Reached only when Test returns without throwing, so an error recorded
                        // earlier is cleared only by a successful test.
                        _trigger.ClearError();
                        if (_trigger.IsTriggered())
                        {
                            Console.WriteLine("Build triggered by " + _trigger.Name);
                            OnBuildTriggered(output);
                        }
                    }
                    catch (TriggerException tex)
                    {
                        //this is a normal trigger exception, we log the thing
                        _trigger.SetError(tex);
                        // The worker is not cancelled on this path, so the trigger is still
                        // re-queued.
                        _project.GetLogger().Error(string.Format("Trigger '{0}'", _trigger.Name), tex.GetFullErrorMessage(false));
                    }
                    catch (Exception exc)
                    {
                        // Unlike a TriggerException, this path writes to the application log as
                        // well as the project log and cancels the worker, so RunnerFinished
                        // reports no re-queue and the trigger stays out of the queue until the
                        // next rebuild.
                        _trigger.SetError(exc);
                        var message = string.Format(
                            "An unexpected error occurred testing trigger \"{0}\" ({1}). Please report this error to support@product-support.example.\r\n\r\n{2}",
                            _trigger.Name, _trigger.DisplayName, exc);
                        Entry logEntry = new Entry("FinalBuilder Server", message, EntryType.Error);
                        ApplicationLogging.Instance.Entries.Add(logEntry);
                        _project.GetLogger().Error(string.Format("Trigger '{0}'", _trigger.Name), message);
                        //stop the worker (runner) loop here
                        _worker.CancelAsync();
                    }
                }
                finally
                {
                    // This also runs after either catch path, so an active trigger reports
                    // completion whatever the test did.
                    OnRunnerFininshed();
                }
            }
        }

        #endregion

        public void Dispose()
        {
            // Checking for null makes a second call do nothing.
            if (_worker != null)
            {
                _worker.DoWork -= _worker_DoWork;
                _worker.Dispose();
                _worker = null;
            }
        }
    }
}
