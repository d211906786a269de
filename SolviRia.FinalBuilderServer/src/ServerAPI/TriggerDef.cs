/*
 * Base class for project triggers. Subclasses supply TriggerTest and GetAutomaticDescription, and
 * Test drives each check. Test finds the owning project, lets BeforeTest start a fresh log entry,
 * and waits on the named handle from SetConcurrencyLock if one is set. It then runs TriggerTest
 * and AfterTest; in a finally block it sends the collected log to the project's logger and sets
 * the handle. A subclass signals a firing through setTriggered, while Reset and ClearTriggered
 * clear that flag. Clone copies a trigger with a new ID and with its run state cleared.
 */
using System;
using System.Diagnostics;
using SolviRia.FinalBuilderServer.Triggers.Output;
using SolviRia.FinalBuilderServer.ServerAPI.UpdatableObject;
using SolviRia.FinalBuilderServer.Logging;
using SolviRia.FinalBuilderServer.Engine;
using System.Threading;

namespace SolviRia.FinalBuilderServer.ServerAPI
{
    [Serializable]
    public abstract class TriggerDef : BaseUpdateable, ICloneable
    {
        #region Private Variables
        private bool _active;
        private string _TriggerData;

        [DoNotUpdate]
        private bool _isTriggered;

        private Exception _error;
        private VariableCollection _triggerVariables;
        private int _triggerDelay;

        /// <summary>
        /// Created anew by BeforeTest for each Test run and read by SendTriggerLogMessage when that
        /// run ends.
        /// </summary>
        private Entry _triggerRunLogEntry;

        /// <summary>
        /// When set, Test waits on this handle before the check and sets it again afterwards.
        /// </summary>
        private NamedEventWaitHandle _concurrencyLock;
        #endregion Private Variables

        public TriggerDef()
        {
            // The ID is an upper-case GUID wrapped in braces. Clone produces the same shape using
            // the "B" format.
            TriggerID = String.Format("{{{0}}}", System.Guid.NewGuid().ToString().ToUpper());
            _triggerVariables = new VariableCollection();
            _active = false;
            QueueingBehaviour = QueueBehaviour.Append;
        }

        #region Public Properties

        public string Name { get; set; }

        public string Description { get; set; }


        public string GetDisplayDescription(ProjectCollection projects)
        {
            // A null or empty description falls back to the text generated by the subclass.
            if (String.IsNullOrEmpty(Description))
            {
                return GetAutomaticDescription(projects);
            }
            else
            {
                return Description;
            }
        }


        public int TriggerDelay
        {
            get
            {
                return this._triggerDelay;
            }
            set
            {
                // Negative delays are clamped, so -5 is stored as 0.
                _triggerDelay = Math.Max(0, value);
            }
        }

        public QueueBehaviour QueueingBehaviour { get; set; }

        public int PollingInterval {get; set;}

        /// <summary>
        /// Not serialized, so a restored trigger starts with no error time.
        /// </summary>
        [NonSerialized]
        private DateTime? _lastErrored;
        public DateTime? LastErrored
        {
            get { return this._lastErrored; }
            set { this._lastErrored = value; }
        }

        public override void Update(BaseUpdateable updateSource)
        {
            LastErrored = null;
            base.Update(updateSource);
        }

        protected void LogEntry(string message, EntryType type)
        {
           
            // Messages collect in the entry for the current run, which SendTriggerLogMessage
            // forwards when Test ends.
            _triggerRunLogEntry.AppendContent(message, type);
       
        }

        private void SendTriggerLogMessage()
        {
            // Nothing is logged when the run collected no message or when no project holds this
            // trigger.
            if (!String.IsNullOrEmpty(_triggerRunLogEntry.Message))
            {
                ProjectDef project = GetProject();
                if (project != null)
                {
                    var logger = project.GetLogger();
                    var source = String.Format("Trigger '{0}'", Name);
                    switch (this._triggerRunLogEntry.Type)
                    {
                        case EntryType.Error:
                            logger.Error(source, this._triggerRunLogEntry.Message);
                            break;
                        case EntryType.Information:
                            logger.Information(source, this._triggerRunLogEntry.Message);
                            break;
                        case EntryType.Warning:
                            logger.Warning(source, this._triggerRunLogEntry.Message);
                            break;
                        // Configuration entries are also reported at error level.
                        case EntryType.Configuration:
                            logger.Error(source, this._triggerRunLogEntry.Message);
                            break;
                    }
                }
            }
        }



        /// <summary>
        /// Returns if the trigger is active (changing it clears the error status)
        /// </summary>
        public virtual bool Active
        {
            get { return this._active; }
            set
            {
                // Assigning the current value does nothing: the error is kept and no event fires.
                if (this._active != value)
                {
                    this._active = value;
                    this.ClearError();
                    // Only a change to active raises OnTriggerActivated; deactivating raises no
                    // event.
                    if (this._active)
                    {
                        if (OnTriggerActivated != null)
                        {
                            this.OnTriggerActivated(this, new EventArgs());
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Can be true if the trigger is active but an error occurred
        /// </summary>
        public bool HasError
        {
            get { return this._error != null; }
        }


        public string ErrorMessage
        {
            get
            {
                if (this._error != null)
                {
                    // Joins the messages of the error and of each inner exception, outermost
                    // first, one per line. An error wrapping one inner exception gives
                    // "outer\ninner".
                    System.Text.StringBuilder result =
                        new System.Text.StringBuilder(this._error.Message);
                    Exception e = this._error.InnerException;
                    while (e != null)
                    {
                        result.Append("\n");
                        result.Append(e.Message);
                        e = e.InnerException;
                    }
                    return result.ToString();
                }
                return null;
            }
        }

        internal void SetError(Exception triggerError)
        {
            // Errors reported while the trigger is inactive are dropped, and any earlier error
            // stays in place.
            if (this._active)
            {
                this._error = triggerError;
                LastErrored = DateTime.Now;
            }
        }

        public void ClearError()
        {
            this._error = null;
            LastErrored = null;
        }

        public string TriggerID { get; set; }

        public DateTime? LastTriggered { get; set; }

        public int? ComparisonTimeOffsetInMinutes { get; set; }


        /// <summary>
        /// Gets the trigger data received by the trigger
        /// </summary>
        /// <returns></returns>
        public string TriggerData()
        {
            // Set by ExternalTrigger and blanked by Reset; it is null before the first
            // ExternalTrigger call.
            return this._TriggerData;
        }


        public string DisplayName
        {
            get { return DisplayNameAttribute.GetDisplayName(this.GetType()); }
        }

        public VariableCollection TriggerVariables
        {
            get
            {
                // Created on demand, so this getter never returns null, even after null is
                // assigned through the setter; Clone relies on that.
                if (this._triggerVariables == null)
                    this._triggerVariables = new VariableCollection();

                return this._triggerVariables;
            }
            set
            {
                this._triggerVariables = value;
            }
        }

        #endregion

        #region Public Methods

        public bool IsTriggered()
        {
            return this._isTriggered;
        }

       
        protected void setTriggered(DateTime triggeredDateTime)
        {
            // Handlers run before the flag and LastTriggered change, so they still see the
            // previous LastTriggered value.
            if (this.OnTriggered != null)
            {
                this.OnTriggered(this, new EventArgs());
            }
            _isTriggered = true;
            LastTriggered = triggeredDateTime;
        }

        public void ClearTriggered()
        {
            // Unlike Reset, this keeps the trigger data and raises no event.
            this._isTriggered = false;
        }

        #endregion Public Methods

        /// <summary>
        /// Override this to perform any trigger specific resetting (maintain LastTriggered depending on implementation
        /// </summary>
        public virtual void ResetLastTriggered()
        {
            this.LastTriggered = null;
        }

        /// <summary>
        /// Resets the trigger
        /// </summary>
        public void Reset()
        {
            // Reset handlers run before the data and the flag are cleared, so they can still read
            // both. LastTriggered is kept.
            if (this.OnTriggerReset != null)
            {
                this.OnTriggerReset(this, new EventArgs());
            }

            //reset the data thrown in externally
            this._TriggerData = "";
            //reset the triggeredness
            this._isTriggered = false;

        }





        /// <summary>
        /// This gets called externally when a trigger should go off
        /// This should always be the way any derived trigger triggers
        /// to prevent the associated project being started multiple times
        /// (particularly for timer & file-based triggers)
        /// </summary>
        /// <param name="triggerData"></param>
        /// <remarks>Default behaviour assigns the trigger data</remarks>
		public virtual void ExternalTrigger(string triggerData)
        {
            // The base version only stores the data and does not mark the trigger as triggered.
            this._TriggerData = triggerData;
        }

        /// <summary>
        /// This is used by the concrete trigger implementation to find out
        /// the project that this trigger belongs to (may be null)
        /// </summary>
        /// <returns></returns>
        protected internal virtual ProjectDef GetProject()
        {
            // Searches every project's trigger array with Array.IndexOf, which compares using
            // Equals, and returns the first project that holds this trigger.
            foreach (ProjectDef project in ServerMain.Instance.Engine.Projects)
            {
                if (Array.IndexOf<TriggerDef>(project.Triggers, this) > -1)
                {
                    return project;
                }
            }
            return null;
        }

        protected internal virtual System.DateTime GetComparisonDateTime()
        {
            // Uses the later of the project's last run and this trigger's last firing. For
            // example, a last run at 09:00, a last firing at 09:30 and an offset of -5 give 09:25.
            // When both are unset, the base time is ten minutes before now.
            var projectDate = Maximum(GetProject().LastRunDate, LastTriggered);
            
            if (projectDate == null)
            {
                projectDate = DateTime.Now.AddMinutes(-10);
            }
            if (ComparisonTimeOffsetInMinutes != null)
            {
                return projectDate.Value.AddMinutes(ComparisonTimeOffsetInMinutes.Value);
            }
            else
            {
                return projectDate.Value;
            }
        }

        private static DateTime? Maximum(DateTime? A, DateTime? B)
        {
            // A null argument yields the other value, so null comes back only when both are null.
            // On a tie, B is returned.
            if (A == null)
            {
                return B;
            }
            if (B == null)
            {
                return A;
            }


            if (A.Value > B.Value)
            {
                return A;
            }

            
            return B;
        }


        /// <summary>
        /// Handlers of this event are left out of serialization.
        /// </summary>
        [field: NonSerialized]
        internal event System.EventHandler OnTriggerActivated;
        protected event System.EventHandler OnTriggerReset;
        protected event System.EventHandler OnTriggered;

        protected abstract string GetAutomaticDescription(ProjectCollection projects);
        protected abstract ITriggerOutput TriggerTest();



        public ITriggerOutput Test()
        {
           
            ITriggerOutput result = null;

            ProjectDef project = this.GetProject();
            // Thrown before BeforeTest runs, so no log entry is started and the handle is not
            // touched.
            if (project == null)
            {
                throw new Exception(
                    String.Format("The project associated with trigger {0} could not be found", this.Name));
            }

            try
            {

                BeforeTest();

                if (_concurrencyLock != null)
                {
                    Console.WriteLine(
                        string.Format("Aquiring lock {2} for trigger {0}\\{1}", project.Name, Name, _concurrencyLock.Name));
                    // Blocks with no timeout until the shared handle is signalled.
                    _concurrencyLock.WaitOne();
                    Console.WriteLine(
                        string.Format("Lock aquired {2} for trigger {0}\\{1}", project.Name, Name, _concurrencyLock.Name));
                }


                Console.WriteLine(
                    string.Format("Running trigger {0}\\{1}", project.Name, Name));
                result = TriggerTest();
                // Receives the flag as TriggerTest left it. If TriggerTest throws, AfterTest is
                // skipped.
                AfterTest(_isTriggered);


            }
            finally
            {
                // Runs even when BeforeTest or TriggerTest throws, so the completion message, the
                // collected log and the handle Set still happen.
                var message = string.Format("Trigger {0}\\{1} completed", project.Name, Name);
                Console.WriteLine(
                    message);
                Logging.Log.Write.Debug("Trigger",message);
                SendTriggerLogMessage();
                if (_concurrencyLock != null)
                    _concurrencyLock.Set();
            }

            return result;

        }
        
        
        /// <summary>
        /// Override this to do any initialization for the trigger just before test is called.
        /// </summary>
        protected virtual void BeforeTest()
        {
            // Each run starts with an entry that has empty content and the Information type.
            _triggerRunLogEntry = new Entry(string.Format("Trigger \"{0}\"", Name), string.Empty, EntryType.Information);
        }

        /// <summary>
        /// Override this to do any tidying up after the trigger test is called. You are guaranteed that 
        /// this is called after each test completes, unlike Reset
        /// </summary>
        protected virtual void AfterTest(bool didTrigger)
        {
        }


        public virtual object Clone()
        {
            // MemberwiseClone copies every field as is, so run state is reset here and the
            // variables get their own clone. The activation setting and the concurrency handle are
            // carried over unchanged.
            TriggerDef clone = (TriggerDef)this.MemberwiseClone();
            clone.TriggerID = System.Guid.NewGuid().ToString("B").ToUpper();
            clone._error = null;
            clone._isTriggered = false;
            clone.LastTriggered = null;
            clone._triggerRunLogEntry = null;
            clone._triggerVariables = (VariableCollection)this.TriggerVariables.Clone();

            return clone;
        }


        public void SetConcurrencyLock(string key)
        {
            try
            {
                // Any failure while getting the handle is rethrown wrapped, with the trigger name
                // added.
                _concurrencyLock = NamedEventWaitHandle.Instance(key);
            }
            catch (Exception exception)
            {
                throw new Exception("Error establishing EventWaitHandle lock for trigger: " + Name, exception);
            }
        }
    }
}
