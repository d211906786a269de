/*
 * Holds pending project builds in a list ordered by due time and runs a background worker that
 * starts them. Callers add work through Enqueue, which can first drop earlier queued builds for
 * the same project, and then wakes the worker through an auto-reset event. The worker scans
 * snapshots of the list and checks each due item against the project's active conditions and the
 * start filter. It then postpones the item, drops it, or removes it and raises BeginBuild. Every
 * change to the list happens under QueueLock, and Stop cancels the worker and blocks until its
 * loop returns.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using SolviRia.FinalBuilderServer.Conditions;
using SolviRia.FinalBuilderServer.ProjectRunner;
using SolviRia.FinalBuilderServer.ServerAPI;

namespace SolviRia.FinalBuilderServer.Engine
{
    /// <summary>
    /// Nothing is processed until Start runs the worker, and both events are raised on the worker's
    /// thread, not on the caller's.
    /// </summary>
    internal class BuildQueue
    {
        #region public events (BuildCondition / BeginBuild)

        /// <summary>
        /// Raised when an active condition matches a due item, before the condition's action is
        /// applied to that item.
        /// </summary>
        internal event ConditionEventHandler BuildCondition;
	    /// <summary>
	    /// Raised only after the item has been removed from the queue, so handlers own the start of
	    /// the build.
	    /// </summary>
	    internal event BuildEventHandler BeginBuild;
	    
	    #endregion
	
	    /// <summary>
	    /// Pending builds, kept in due-time order; the worker's Sort and the remove-then-add in
	    /// RemoveDelay rely on this ordering.
	    /// </summary>
	    private readonly OrderedList<BuildQueueItem> _builds;
        private readonly System.ComponentModel.BackgroundWorker _Worker;

        private readonly ProjectCollection _Projects;
        /// <summary>
        /// A null filter lets every project start; otherwise a project whose filter returns false
        /// stays queued and is checked again on the next scan.
        /// </summary>
        private readonly BuildProjectFilter _startProjectFilter;
        /// <summary>
        /// Auto-reset, so a Set that happens while the worker is busy is not lost: the next WaitOne
        /// returns at once.
        /// </summary>
        private readonly AutoResetEvent _waitEvent;
        /// <summary>
        /// Guards every change to _builds; snapshots are copied under it so that scans and lookups
        /// can run without holding it.
        /// </summary>
        private readonly object QueueLock = new object();

        #region public API (Constructor / Enqueue / Remove / RemoveDelay / Start / Stop)
        
        public BuildQueue(ProjectCollection projects, BuildProjectFilter projectFilter)
        {
            _Projects = projects;
            _startProjectFilter = projectFilter;
            
            _builds = new OrderedList<BuildQueueItem>();
            
            _waitEvent = new AutoResetEvent(false);
            
            _Worker = new System.ComponentModel.BackgroundWorker();
            _Worker.WorkerSupportsCancellation = true;
            _Worker.DoWork += Worker_DoWork;
        }

        /// <summary>
        /// With Replace, queued trigger builds whose project ID and trigger ID both match (ignoring
        /// case) are removed, and their output is carried over into the new request's Output. With
        /// ReplaceAll, every queued item for the project is removed, whatever its start mode. Other
        /// start modes and behaviours remove nothing, and the new item is always added.
        /// </summary>
        public void Enqueue(ProjectStartInformation startInformation)
        {
            var item = startInformation.Project;

            if (startInformation.StartMode == ProjectStartMode.Trigger)
            {
                var trigger = startInformation as TriggerStartInformation;
                if (trigger != null)
                {
                    switch (trigger.QueueingBehaviour)
                    {
                        case QueueBehaviour.Replace:

                            lock (QueueLock)
                            {
                                var range = new List<BuildQueueItem>();

                                foreach (var b in _builds)
                                {
                                    if (b.StartInformation.StartMode == ProjectStartMode.Trigger)
                                    {
                                        var t = b.StartInformation as TriggerStartInformation;
                                        if (t != null)
                                        {
                                            // replace any existing trigger builds for the project and trigger
                                            if (string.Equals(item.ProjectID, b.ProjectId, StringComparison.InvariantCultureIgnoreCase)
                                                && string.Equals(trigger.TriggerId, t.TriggerId, StringComparison.InvariantCultureIgnoreCase))
                                            {
                                                range.Add(b);
                                                trigger.Output.Append(t.Output);
                                            }
                                        }
                                    }
                                }

                                // Removal happens after the scan, because removing from _builds
                                // while enumerating it would break the foreach.
                                foreach (var queueItem in range)
                                {
                                    _builds.Remove(queueItem);
                                }
                            }

                            break;

                        case QueueBehaviour.ReplaceAll:

                            lock (QueueLock)
                            {
                                _builds.RemoveAll((BuildQueueItem _item) =>
                                                  string.Equals(item.ProjectID, _item.ProjectId, StringComparison.InvariantCultureIgnoreCase));
                            }
                            
                            break;
                    }
                }
            }

            // finally, queue the build AFTER the checks above
            lock (QueueLock)
            {
                _builds.Add(new BuildQueueItem(item.ProjectID, startInformation));
            }
            // Wakes the worker if it is blocked in WaitOne; the signal is also sent when the
            // worker is already running.
            _waitEvent.Set();
        }

        /// <summary>
        /// Copies the list under the lock and searches the copy, so the search never holds
        /// QueueLock. Returns null when no item has that ID.
        /// </summary>
        private BuildQueueItem GetBuildQueueItemByID(Guid queueItemID)
        {
            BuildQueueItem[] items;
            
            lock (QueueLock)
            {
                items = _builds.ToArray();
            }

            return Array.Find(items, item => item.BuildQueueItemID.Equals(queueItemID));
        }

        public void RemoveAll()
        {
            lock (QueueLock)
            {
                _builds.Clear();
            }
        }

        public void Remove(Guid queueItemID)
        {
            var item = GetBuildQueueItemByID(queueItemID);
            if (item != null)
            {
                lock (QueueLock)
                {
                    _builds.Remove(item);
                }
            }
        }

        /// <summary>
        /// With a zero delay the item becomes due at its QueuedDate, which has already passed, so
        /// the next scan treats it as ready. Removing and re-adding it places it by its new due
        /// time.
        /// </summary>
        public void RemoveDelay(Guid queueItemID)
        {
            var item = GetBuildQueueItemByID(queueItemID);
            if (item != null)
            {
                lock (QueueLock)
                {
                    _builds.Remove(item);
                    item.Delay = TimeSpan.Zero;
                    _builds.Add(item); // thus, added again to the correct sorting order
                }
            }
        }

	    /// <summary>
	    /// BackgroundWorker throws InvalidOperationException if RunWorkerAsync is called while it
	    /// is still busy, so a second Start without a Stop fails.
	    /// </summary>
	    public void Start()
        {
            if (_Worker != null)
            {
                _Worker.RunWorkerAsync();
            }
        }

        /// <summary>
        /// CancelAsync only raises a flag. The Set wakes a worker parked in WaitOne so that it can
        /// see the flag. The polling loop then blocks the caller until DoWork returns, which can
        /// include the worker's one-second sleep and any running event handler.
        /// </summary>
        public void Stop()
        {
            if (_Worker != null)
            {
                _Worker.CancelAsync();
                _waitEvent.Set();
                while (_Worker.IsBusy)
                {
                    System.Threading.Thread.Sleep(100);
                }
            }
        }

        #endregion

        #region internal API (FindNextBuildQueueItem / GetQueuedBuilds)

        /// <summary>
        /// Resolves the name through the project collection and returns the first item in queue
        /// order whose ID matches the project's ID, ignoring case. Returns null when the lookup
        /// yields no project or nothing for it is queued.
        /// </summary>
        internal BuildQueueItem FindNextBuildQueueItem(string projectName)
        {
            var project = _Projects[projectName];
            if (project != null)
            {
                var builds = GetQueuedBuilds();
                for (int i = 0; i < builds.Length; i++)
                {
                    if (string.Equals(builds[i].ProjectId, project.ProjectID, StringComparison.InvariantCultureIgnoreCase))
                    {
                        return builds[i];
                    }
                }
            }
            return null;
        }

	    internal BuildQueueItem[] GetQueuedBuilds()
        {
            // return a copy of the internal container enumerator as an array
            BuildQueueItem[] items;
            lock (QueueLock)
            {
                items = _builds.ToArray();
            }
            return items;
        }
	
	    #endregion

        /// <summary>
        /// A null or empty ID removes nothing; otherwise every item for that project is removed,
        /// whatever its start mode.
        /// </summary>
        internal void RemoveProjectFromQueue(string projectId)
        {
            if (!string.IsNullOrEmpty(projectId))
            {
                lock (QueueLock)
                {
                    _builds.RemoveAll((item) => string.Equals(item.ProjectId, projectId, StringComparison.InvariantCultureIgnoreCase));
                }
            }
        }

	    #region private helper methods (Worker_DoWork / EvaluateConditions / OnBuildCondition / OnBeginBuild)

        /// <summary>
        /// The inner loop runs while items remain. Each pass scans a fresh snapshot in due order
        /// and then sleeps one second. When the list empties, the worker blocks on the event until
        /// Enqueue or Stop signals it.
        /// </summary>
        private void Worker_DoWork(object sender, System.ComponentModel.DoWorkEventArgs e)
        {
            while (!_Worker.CancellationPending)
            {
                while (!_Worker.CancellationPending && _builds.Count > 0)
                {
                    // find next build in a snapshot of the queue, taken under the lock
                    var builds = GetQueuedBuilds();
                    for (int i = 0; i < builds.Length; i++)
                    {
                        var queueItem = builds[i];
                        var project = queueItem.StartInformation.Project;

                        // check if queue item delay is reached
                        if (queueItem.DelayReached())
                        {
                            // projects that are no longer loaded are dropped from the queue
                            if (!_Projects.Contains(project.Name))
                            {
                                lock (QueueLock)
                                {
                                    _builds.Remove(queueItem); // completely ignore those queued items
                                }
                            }
                            else if (!project.IsSuspended)
                            {
                                // get active condition for queued build
                                ConditionDef condition;
                                if (EvaluateConditions(project, queueItem, out condition))
                                {
                                    // queue build condition event
                                    OnBuildCondition(project, queueItem.StartInformation, condition);

                                    // do action
                                    if (condition.Action == ConditionAction.Queue)
                                    {
                                        lock (QueueLock)
                                        {
                                            // queue build for next try
                                            queueItem.IncreaseDelay(condition.QueueDelay);
                                            queueItem.ConditionId = condition.Id;
                                            _builds.Sort(); // must sort here after changing delay
                                        }

                                        // Only the Queue action postpones the item. For example, a
                                        // QueueDelay of 2.5 moves the item's due time 2 minutes 30
                                        // seconds later.
                                        break; // exit for-loop to start from the beginning of the queue
                                    }

                                    lock (QueueLock)
                                    {
                                        // Any other matched action drops the item, and the scan
                                        // goes on to the next item in the snapshot without
                                        // breaking.
                                        _builds.Remove(queueItem); // skip or abort condition
                                    }
                                }
                                // otherwise, evaluate if project can be started by the current filter
                                else if (_startProjectFilter == null || _startProjectFilter.Invoke(project))
                                {
                                    // The item leaves the queue before BeginBuild is raised, so a
                                    // handler never sees the starting build as still queued. An item
                                    // that another thread removed since the snapshot is not started.
                                    bool removed;
                                    lock (QueueLock)
                                    {
                                        removed = _builds.Remove(queueItem);
                                    }

                                    if (removed)
                                        OnBeginBuild(project, queueItem.StartInformation);
                                    // At most one build starts per pass, so the next pass rescans
                                    // a fresh snapshot after the one-second sleep.
                                    break; // exit for-loop to start from the beginning of the queue
                                }
                            }
                        }
                    }

                    System.Threading.Thread.Sleep(1000); // prevent the while loop from running too fast
                }

                _waitEvent.WaitOne();
            }
        }

        /// <summary>
        /// A Manual start is checked only against conditions with TriggersAndUsers scope. A Trigger
        /// start is checked only against conditions that list its trigger ID or "*". Each
        /// condition's Test receives a fresh queue snapshot.
        /// </summary>
        private bool EvaluateConditions(ProjectDef project, BuildQueueItem queueItem, out ConditionDef condition)
        {
            condition = null;
            
            foreach (var next in project.Conditions)
            {
                if (next.Active)
                {
                    // check if condition applies to the queued build
                    if (queueItem.StartInformation.StartMode != ProjectStartMode.Manual
                        || next.Scope == ConditionScope.TriggersAndUsers)
                    {
                        if (queueItem.StartInformation.StartMode != ProjectStartMode.Trigger
                            || next.Triggers.Contains(((TriggerStartInformation)queueItem.StartInformation).TriggerId)
                            || next.Triggers.Contains("*"))
                        {
                            if (next.Test(project, _Projects, queueItem, GetQueuedBuilds()))
                            {
                                // <-- most important is Abort and instant stop with evaluation
                                if (next.Action == ConditionAction.Discard)
                                {
                                    // A matching Discard ends the evaluation at once, without
                                    // testing the remaining conditions.
                                    condition = next; return true;
                                }

                                // Of the other matches, the one that CompareByAction ranks highest
                                // is kept, so the order of the conditions in the list does not
                                // decide which match is used.
                                if (ConditionDef.CompareByAction(next, condition) > 0)
                                {
                                    condition = next;
                                }
                            }
                        }
                    }
                }
            }

            return condition != null;
        }

        protected void OnBuildCondition(ProjectDef project, ProjectStartInformation startInformation, ConditionDef condition)
        {
            if (BuildCondition != null)
            {
                BuildCondition(this, new ConditionEventArgs(project, startInformation, condition));
            }
        }

        protected void OnBeginBuild(ProjectDef project, ProjectStartInformation startInformation)
        {
            if (BeginBuild != null)
            {
                BeginBuild(this, new BeginBuildEventArgs(project, startInformation));
            }
        }
        #endregion
    }

    /// <summary>
    /// Identity is a new GUID per item. Due time is QueuedDate plus Delay, in local time.
    /// </summary>
    [Serializable]
    public class BuildQueueItem : IComparable<BuildQueueItem>
    {
        public BuildQueueItem(string projectId, ProjectStartInformation startInformation)
        {
            BuildQueueItemID = Guid.NewGuid();
            ProjectId = projectId;
            QueuedDate = DateTime.Now;
            // Items start with the delay requested by their start information; RemoveDelay and
            // IncreaseDelay change it later.
            Delay = startInformation.InitialQueueDelay;
            StartInformation = startInformation;
        }

        #region Properties

        public Guid BuildQueueItemID
        {
            get;
            set;
        }

        public string ProjectId
        {
            get;
            set;
        }

        public DateTime QueuedDate
        {
            get;
            set;
        }

		public TimeSpan Delay
        {
            get;
            set;
        }

        /// <summary>
        /// Identifies the last queue condition that matched this build item.
        /// </summary>
        public Guid ConditionId
        {
            get;
            set;
        }

		public ProjectStartInformation StartInformation
        {
            get;
            set;
        }
        #endregion

        #region public methods (Equals, GetHashCode, ToString, IncreaseDelay, DelayReached)

        /// <summary>
        /// Two items are equal when their hash codes match; the hash combines ProjectId,
        /// QueuedDate, Delay and the item ID.
        /// </summary>
        public override bool Equals(object obj)
        {
            return obj != null && GetHashCode() == obj.GetHashCode();
        }

        /// <summary>
        /// Serves a hash code identifying this instance.
        /// Uses all existing values to generate a hash code.
        /// </summary>
        /// <returns>a hash code indentifying this instance</returns>
        public override int GetHashCode()
        {
            return ProjectId.GetHashCode() ^ QueuedDate.GetHashCode() ^ Delay.GetHashCode() ^ BuildQueueItemID.GetHashCode();
        }

        public override string ToString()
        {
            return string.Format("{0} queued to build {1} after {2}", ProjectId, QueuedDate, Delay);
        }

        /// <summary>
        /// The value is in minutes and is added to the current delay, not set in its place. For
        /// example, a delay of 5 minutes and a value of 1.5 give 6 minutes 30 seconds.
        /// </summary>
        public void IncreaseDelay(double value)
        {
            Delay = Delay.Add(TimeSpan.FromMinutes(value));
        }

        /// <summary>
        /// Strictly after the due time: an item queued at 10:00 with a 5-minute delay is not due at
        /// exactly 10:05, but is due once that moment has passed.
        /// </summary>
        public bool DelayReached()
        {
            return DateTime.Now > QueuedDate.Add(Delay);
        }

        /// <summary>
        /// Orders items by due time. An item queued at 10:00 with a 5-minute delay (due 10:05)
        /// sorts after one queued at 10:02 with no delay (due 10:02). Null sorts before any item.
        /// </summary>
        public int CompareTo(BuildQueueItem other)
        {
            if (other ==null)
            {
                return 1; // this item greater than null
            }
            var t1 = QueuedDate.Add(Delay);
            var t2 = other.QueuedDate.Add(other.Delay);
            return t1.CompareTo(t2);
        }
        #endregion //public methods
    }
}
