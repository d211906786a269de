/*
 * Keeps a named callback that should run once per fixed interval. A scheduler can poll CanExecute,
 * call ExecuteItem when it turns true, and read TimeRemaining to learn how long is left.
 * LastExecuted is the only timing state: it is stamped just before the callback runs, and a null
 * value means the item is due at once.
 */
using System;

namespace SolviRia.FinalBuilderServer.Engine
{
    internal class WorkItem
    {
        #region Properties...

        public string Name { get; set; }

        public TimeSpan Interval { get; set; }

        public DateTime? LastExecuted { get; set; }

        public WorkItemMethod ExecuteMethod { get; set; }

        #endregion Properties...



        public WorkItem(string name, WorkItemMethod method, TimeSpan interval, bool immediateStart)
        {
            this.Name = name;
            this.ExecuteMethod = method;
            this.Interval = interval;

            // Stamping the creation time makes the first run wait one full interval. Leaving it
            // null makes CanExecute true straight away.
            if (!immediateStart)
            {
                this.LastExecuted = DateTime.Now;
            }
        }



        public void ExecuteItem()
        {
            // The stamp is set before the callback runs, so the next interval counts from the
            // start of this run. A callback that throws is still not due again until the interval
            // passes.
            LastExecuted = DateTime.Now;
            ExecuteMethod.Invoke();
        }
       

        public bool CanExecute
        {
            get
            {
                if (LastExecuted != null)
                {
                    return DateTime.Now > this.LastExecuted.Value.Add(this.Interval);
                }
                return true;
            }
        }

        public TimeSpan TimeRemaining
        {
            get
            {
                if (LastExecuted != null)
                {
                    // Goes negative once the item is overdue: last run 10:00 with a 5 minute
                    // interval gives -1 minute at 10:06.
                    return this.LastExecuted.Value.Add(this.Interval) - DateTime.Now;
                }
                return TimeSpan.Zero;
            }
        }

        public override string ToString()
        {
            return this.Name;
        }
    }
}
