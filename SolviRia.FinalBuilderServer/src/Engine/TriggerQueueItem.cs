using System;
using SolviRia.FinalBuilderServer.ServerAPI;

namespace SolviRia.FinalBuilderServer.Engine
{
    /// <summary>
    /// One pending poll for one trigger. Ordering compares only PollingInterval, so items with
    /// equal intervals compare equal whatever their due time. A null item sorts before any item.
    /// </summary>
    class TriggerQueueItem : IComparable<TriggerQueueItem>
    {
        #region Properties

        /// <summary>
        /// Get or set the polling interval in milliseconds
        /// </summary>
        public int PollingInterval { get; set; }

        public TriggerDef Trigger { get; set; }

        public ProjectDef Project { get; set; }

        public DateTime EnqueueTime { get; private set; }

        public Guid ID { get; private set; }

        #endregion

        #region Constructor

        public TriggerQueueItem(ProjectDef project, TriggerDef trigger, int pollingInterval)
        {
            PollingInterval = pollingInterval;
            Trigger = trigger;
            Project = project;
            ID = Guid.NewGuid();
            EnqueueTime = DateTime.Now;
        }

        #endregion

        #region Methods

        /// <summary>
        /// Compares the specified TriggerQueueItem to the current instance
        /// to determine which will execute first
        /// </summary>
        public int CompareTo(TriggerQueueItem other)
        {
            if (other == null)
            {
                return 1;
            }
            return PollingInterval.CompareTo(other.PollingInterval);
        }

        #endregion

    }
}
