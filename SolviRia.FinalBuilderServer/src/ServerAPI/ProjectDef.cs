/*
 * Holds a build project's settings, which XmlSerializer saves, next to live run state marked
 * XmlIgnore so it is not saved. StartRunning, StopRunning and RunError change that run state.
 * Several setters copy values into a NotificationVariableValueStore, so notifications see the
 * current description, filename, start time, elapsed time and failure reason. Status works out one
 * value from several inputs: the running flag, the stop counter raised by Stop, the error and
 * timeout flags, and statistics fetched lazily from FBServerManager and dropped whenever IsRunning
 * is assigned. Triggers are polled through TestAllTriggers or IsTriggered, and GetVariablesForRun
 * lays a fired trigger's variables over the project defaults.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Security;
using System.Text.RegularExpressions;
using System.Xml.Serialization;
using SolviRia.FinalBuilderServer.Conditions;
using SolviRia.FinalBuilderServer.Logging;
using SolviRia.FinalBuilderServer.Management;
using SolviRia.FinalBuilderServer.Mail.Notifications;
using SolviRia.FinalBuilderServer.ProjectRunner;
using SolviRia.FinalBuilderServer.Triggers;
using SolviRia.FinalBuilderServer.Triggers.Output;

namespace SolviRia.FinalBuilderServer.ServerAPI
{
    [Serializable]
    public class ProjectDef
    {
        private bool _IsRunning;
        private string _Description;
        private string _ProjectFile;
        private DateTime? _CurrentBuildStartTime;
        private DateTime? _LastRunFinishTime;
        private string _CurrentBuildStartedBy;
        /// <summary>
        /// Number of Stop calls since the last ResetStopRequest: 0 means no request, 1 is read as a
        /// stop, and 2 or more as a terminate.
        /// </summary>
        private volatile int _StopRequestCount;
        private string _ProjectLogFile;
        /// <summary>
        /// Cached statistics. Null means the next Stats read fetches them again, and assigning
        /// IsRunning or UniqueLogFile forces this by clearing it.
        /// </summary>
        private ProjectStatsDef _Stats = null;
        private String _LastRunSystemErrorReason = "";
        /// <summary>
        /// -1 is the value StopRunning resets this to; RunError replaces it with the reported code.
        /// </summary>
        private int _LastRunSystemErrorCode = -1;
        /// <summary>
        /// Written by IsTriggered and read by TriggeredBy(); it is empty until a trigger fires.
        /// </summary>
        private String _TriggeredBy = "";
        /// <summary>
        /// Values used by notifications. The constructor gives the store SetNotificationVariables
        /// as its synchronization method.
        /// </summary>
        private readonly NotificationVariableValueStore _notificationVariables;

        /// <summary>
        /// Status checks this after the configuration error flag; both StopRunning and RunError
        /// clear it.
        /// </summary>
        public bool TimedOut { get; set; }

        /// <summary>
        /// Project-level variables passed to a run. GetVariablesForRun returns them alone or
        /// overlaid with a trigger's variables.
        /// </summary>
        public VariableCollection VariablesToSet = new VariableCollection();
        /// <summary>
        /// Backing list for Triggers. AddTrigger, DeleteTrigger and Clone change it directly, while
        /// readers go through the array copy.
        /// </summary>
        private List<TriggerDef> _Triggers = new List<TriggerDef>();

        public ProjectDef()
        {
            IsRunning = false;
            PublicCanView = false;
            Notifications = new ProjectNotificationDef();
            Conditions = new List<ConditionDef>();

            _notificationVariables = new NotificationVariableValueStore();
            // When the store uses its synchronization method, SetNotificationVariables pushes
            // Name, Description and ProjectFile together.
            _notificationVariables.SynchronizationMethod = SetNotificationVariables;

            //Assign a unique ProjectID string to this new Project
            ProjectID = "{" + Guid.NewGuid().ToString().ToUpper() + "}";

            // XmlSerializer builds instances through this constructor. A saved project without
            // MaxBuildLogs therefore keeps 10, and the fresh ProjectID survives only if the XML
            // has none.
            MaxBuildLogs = 10;
        }

        /// <summary>
        /// StartRunning and StopRunning both clear these, so they only describe the build in
        /// progress.
        /// </summary>
        [XmlIgnore]
        public string LatestStatusMessage { get; set; }
        [XmlIgnore]
        public string LatestBuildID { get; set; }

        public string Name { get; set; }
        public string Group { get; set; }
        public string ProjectID { get; set; }
        public int PollingInterval { get; set; }

        private bool _uniqueLogFile = false;
        /// <summary>
        /// Changing this changes the log naming scheme, so the setter drops the cached log filename
        /// and the cached stats; both are rebuilt on the next read.
        /// </summary>
        public bool UniqueLogFile
        {
            get
            {
                return _uniqueLogFile;
            }
            set
            {
                _uniqueLogFile = value;
                _ProjectLogFile = null;
                _Stats = null;
            }
        }

        public String Description
        {
            get
            {
                return _Description;
            }
            set
            {
                _Description = value;
                _notificationVariables.SetValue(NotificationVariable.ProjectDescription, value);
            }
        }

        public String ProjectFile
        {
            get
            {
                return _ProjectFile;
            }
            set
            {
                _ProjectFile = value;
                _notificationVariables.SetValue(NotificationVariable.ProjectFilename, value);
            }
        }

        private readonly object _filenameLock = new object();
        [XmlIgnore]
        public String ProjectLogFilename
        {
            get
            {
                // The name is computed on the first read under _filenameLock and cached until
                // UniqueLogFile is assigned.
                if (string.IsNullOrEmpty(_ProjectLogFile))
                {
                    lock (_filenameLock)
                    {
                        // GetInvalidFileNameChars includes the directory separators and, on
                        // Windows, the colon, so a full path is flattened into one name. For
                        // example, C:\Builds\Nightly.fbp becomes C__Builds_Nightly with the log
                        // extension.
                        char[] InvalidChars = Path.GetInvalidFileNameChars();
                        // create a regular log file name from the project file name.
                        _ProjectLogFile = Path.ChangeExtension(_ProjectFile, ServerConstants.LogExtension);
                            
                        // Check the extra unique log file option, or if the log file name is longer than 127 characters.
                        if (_ProjectLogFile.Length > 127 || UniqueLogFile)
                        {
                            // In the unique case only the project file's base name is kept, with
                            // ProjectID appended. A ProjectID made by the constructor is 38
                            // characters (36 GUID characters plus braces), so the base name is cut
                            // to 126 - 38 = 88 characters; with the hyphen that gives 127
                            // characters before the extension.
                            string name = Path.GetFileNameWithoutExtension(_ProjectFile);

                            if (name.Length > 126 - ProjectID.Length)
                            {
                                name = name.Substring(0, 126 - ProjectID.Length);
                            }
                            _ProjectLogFile = String.Format("{0}-{1}{2}", name, ProjectID, ServerConstants.LogExtension);
                        }

                        // Replace characters that are not valid in file names.
                        foreach (char TestedChar in InvalidChars)
                        {
                            _ProjectLogFile = _ProjectLogFile.Replace(TestedChar, '_');
                        }

                        if (char.IsDigit(_ProjectLogFile[0]))
                        {
                            // Prefix the file name with _ to make sure it starts with a letter or an underscore.
                            _ProjectLogFile = "_" + _ProjectLogFile;
                        }
                    }
                }
                return _ProjectLogFile;             
            }
        }

        public bool ValidateBeforeRun { get; set; }
        public bool PublicCanView { get; set; }
        
        /// <summary>
        /// StopRunning sets this back to null when a run succeeds.
        /// </summary>
        [XmlElement(IsNullable = true)]
        public ProjectFailureResponsibility FailureResponsibility { get; set; }

        [XmlElement(IsNullable = true)]
        public ProjectSuspensionDef Suspension { get; set; }

        /// <summary>
        /// A project with no Suspension element counts as not suspended.
        /// </summary>
        public bool IsSuspended
        {
            get
            {
                if (Suspension == null)
                {
                    return false;
                }
                else
                {
                    return Suspension.IsSuspened;
                }
            }
        }


        /// <summary>
        /// The getter hands out a copy, so callers may enumerate it while triggers are added or
        /// deleted. The setter copies the given array into a new list, and a null array makes the
        /// List constructor throw ArgumentNullException.
        /// </summary>
        public TriggerDef[] Triggers
        {
            get
            {
                return _Triggers.ToArray();
            }
            set
            {
                _Triggers = new List<TriggerDef>(value);
            }
        }

        public int MaxBuildLogs { get; set; }

        public ProjectNotificationDef Notifications { get; set; }

        public List<ConditionDef> Conditions { get; set; }

        [XmlElement(IsNullable = true)]
        public ProjectNotificationSettings NotificationSettings { get; set; }

        //Security
        public string ImpersonationUsername {get; set;}
        /// <summary>
        /// Holds the encrypted text produced by SetImpersonationPassword and is saved in that form.
        /// Assigning it directly stores the value exactly as given.
        /// </summary>
        public string ImpersonationPassword {get; set;}

        /// <summary>
        /// The order of the checks sets precedence. While running, the stop counter picks Stopping
        /// (1) or Terminating (2 or more). When idle, a configuration error wins over a timeout,
        /// which wins over anything in the stats. Reading Stats may fetch statistics from
        /// FBServerManager.
        /// </summary>
        public ProjectStatus Status
        {
            get
            {
                if (this.IsRunning)
                {
                    if (this.StopRequested)
                        return ProjectStatus.Stopping;
                    if (this.TerminateRequested)
                        return ProjectStatus.Terminating;
                    return ProjectStatus.Running;
                }
                else
                {
                    if (LastRunSystemError)
                        return ProjectStatus.ConfigurationError;

                    if (TimedOut)
                        return ProjectStatus.TimedOut;
                    
                    if (Stats != null)
                    {
                        // Only a recorded result or a terminated last run gives a stats-based
                        // status; stats with neither report NeverRun, even for a suspended
                        // project. Terminated is tested first, so when LastRunTerminated is false
                        // the result is known to have a value and the .Value below cannot throw.
                        if (Stats.LastRunResult.HasValue || Stats.LastRunTerminated)
                        {
                            if (Stats.LastRunTerminated)
                                return ProjectStatus.Terminated;
                            else if (IsSuspended)
                                return ProjectStatus.Suspended;
                            else if (!Stats.LastRunResult.Value)
                                return ProjectStatus.Failure;
                            else
                                return ProjectStatus.Success;
                        }
                    }
                    return ProjectStatus.NeverRun;
                }
            }
        }

        [XmlIgnore]
        public bool LastRunSystemError { get; set; }
        [XmlIgnore]
        public NotificationVariableValueStore NotificationVariables
        {
            get { return _notificationVariables; }
        }

        [XmlIgnore]
        public String LastRunSystemErrorReason
        {
            get
            {
                return _LastRunSystemErrorReason;
            }
            set
            {
                _LastRunSystemErrorReason = value;
                _notificationVariables.SetValue(NotificationVariable.FailureReason, value);
            }
        }

        [XmlIgnore]
        public int LastRunSystemErrorCode
        {
            get
            {
                return _LastRunSystemErrorCode;
            }
            set
            {
                _LastRunSystemErrorCode = value;
            }
        }

        [XmlIgnore]
        public bool IsRunning
        {
            get
            {
                return _IsRunning;
            }
            set
            {
                // Every start or stop assigns this, and the cached stats belong to the previous
                // state, so they are dropped here.
                _Stats = null;
                _IsRunning = value;
            }
        }

        [XmlIgnore]
        public bool StopRequested
        {
            get
            {
                return _StopRequestCount == 1;
            }
        }

        [XmlIgnore]
        public bool TerminateRequested
        {
            get
            {
                return _StopRequestCount > 1;
            }
        }

        /// <summary>
        /// Each call escalates the request: the first Stop gives Stopping and a second gives
        /// Terminating. The counter stays raised until ResetStopRequest; StartRunning and
        /// StopRunning leave it alone.
        /// </summary>
        public void Stop()
        {
            _StopRequestCount++;
        }

        public void ResetStopRequest()
        {
            _StopRequestCount = 0;
        }

        [XmlIgnore]
        public DateTime? CurrentBuildStartTime 
        { 
            get
            {
                return _CurrentBuildStartTime;
            }
            set
            {
                _CurrentBuildStartTime = value;
                // Assigning null keeps the StartTime notification value from the previous build.
                if (value.HasValue)
                {
                    _notificationVariables.SetValue(NotificationVariable.StartTime, value.Value.ToString());
                }
            }
        }

        [XmlIgnore]
        public string CurrentBuildStartedBy 
        {
            get
            {
                return _CurrentBuildStartedBy;
            }
            set
            {
                _CurrentBuildStartedBy = value;
                _notificationVariables.SetValue(NotificationVariable.StartedBy, value);
            }
        }

        [XmlIgnore]
        public ProjectStatsDef Stats
        {
            get
            {
                if (_Stats == null)
                {
                    // If the manager returns null, nothing is cached and every read asks again.
                    _Stats = FBServerManager.GetProjectStats(this);
                }
                return _Stats;
            }
            set
            {
                _Stats = value;
            }
        }

        [XmlIgnore]
        public DateTime? LastRunDate
        {
            get
            {
                if (Stats == null)
                {
                    return null;
                }
                else
                {
                    return Stats.LastRunDate;
                }
            }
        }

        [XmlIgnore]
        public bool? LastRunResult
        {
            get
            {
                if (Stats == null)
                {
                    return null;
                }
                else
                {
                    return Stats.LastRunResult;
                }
            }
        }

        public TimeSpan CurrentBuildElapsedTime
        {
            get
            {
                // Needs a start time: with CurrentBuildStartTime null, Nullable.Value throws
                // InvalidOperationException. It compares local times, matching the DateTime.Now
                // that StartRunning records.
                return DateTime.Now - CurrentBuildStartTime.Value;
            }
        }

        public void AddTrigger(TriggerDef newTrigger)
        {
            _Triggers.Add(newTrigger);
        }

        public void UpdateTrigger(TriggerDef theTrigger, bool resetLastTriggered)
        {
            // theTrigger.TriggerID must name an existing trigger, because GetTrigger returns null
            // for an unknown id. The stored instance is updated in place, so existing references
            // to it see the change.
            TriggerDef originalTrigger = GetTrigger(theTrigger.TriggerID);
            originalTrigger.Update(theTrigger);
            
            if (resetLastTriggered)
            {
                originalTrigger.ResetLastTriggered();
            }
        }

        /// <summary>
        /// Returning straight after Remove ends the loop before the changed list is enumerated
        /// again, which would throw InvalidOperationException. An unknown id throws instead.
        /// </summary>
        public void DeleteTrigger(string TriggerID)
        {
            foreach (TriggerDef def in _Triggers)
            {
                if (def.TriggerID == TriggerID)
                {
                    _Triggers.Remove(def);
                    return;
                }
            }
            throw new Exception("Unable to find Trigger: " + TriggerID);
        }

        /// <summary>
        /// A linear scan with exact, case-sensitive comparison: the first match wins, and an
        /// unknown id gives null.
        /// </summary>
        public TriggerDef GetTrigger(string triggerID)
        {
            foreach (TriggerDef def in _Triggers)
            {
                if (def.TriggerID == triggerID)
                {
                    return def;
                }
            }

            return null;
        }

        public bool TriggersInError
        {
            get
            {
                // Uses the Triggers array copy. It is true as soon as one trigger reports an
                // error, and false for an empty list.
                foreach (TriggerDef def in Triggers)
                {
                    if (def.HasError)
                    {
                        return true;
                    }
                }
                return false;
            }
        }

        public ConditionDef GetCondition(Guid conditionId)
        {
            // List.Find returns null when no condition has the id.
            return Conditions.Find(
                delegate(ConditionDef condition)
                {
                    return condition.Id == conditionId;
                });
        }

        public void DeleteCondition(Guid conditionId)
        {
            // An unknown id gives null, and List.Remove(null) just returns false, so deleting a
            // missing condition changes nothing.
            ConditionDef condition = GetCondition(conditionId);
            Conditions.Remove(condition);
        }

        public void UpdateCondition(ConditionDef condition)
        {
            ConditionDef originalCondition = GetCondition(condition.Id);
            // The condition id must exist, because GetCondition returns null otherwise.
            originalCondition.Update(condition);
        }

        /// <summary>
        /// Ends a build that ran to completion. It clears per-run state and the error and timeout
        /// flags, and the reason setter also blanks the FailureReason notification value. It then
        /// records the finish time. StartRunning must have set CurrentBuildStartTime, since the
        /// elapsed time reads its Value. The stop counter is not reset here.
        /// </summary>
        public void StopRunning(bool runResult)
        {
            ServerMain.Instance.Engine.StatsCache.Remove(ProjectID);
            LatestBuildID = null;
            LatestStatusMessage = null;
            IsRunning = false;
            LastRunSystemError = false;
            TimedOut = false;
            LastRunSystemErrorReason = "";
            LastRunSystemErrorCode = -1;
            _LastRunFinishTime = DateTime.Now;

            TimeSpan elapsedTime = _LastRunFinishTime.Value - CurrentBuildStartTime.Value;
            // Uses TimeSpan components: a 90-second build gives "0 hours 1 minutes 30 seconds".
            // Hours runs from 0 to 23, so whole days do not appear in the text.
            _notificationVariables.SetValue(NotificationVariable.ElapsedTime, string.Format("{0} hours {1} minutes {2} seconds", elapsedTime.Hours, elapsedTime.Minutes, elapsedTime.Seconds));

            _notificationVariables.SetValue(NotificationVariable.EndTime, _LastRunFinishTime.Value.ToString());

            if (runResult)
            {
                // Clear failure responsibility only on a successful result.
                FailureResponsibility = null;
            }
        }
        
        /// <summary>
        /// Marks a run that could not complete, after which Status reports ConfigurationError until
        /// StopRunning clears the flag. Unlike StopRunning, it leaves the finish time, the elapsed
        /// and end time notification values, and FailureResponsibility unchanged.
        /// </summary>
        public void RunError(int errorCode, string errorReason)
        {
            IsRunning = false;
            TimedOut = false;
            LastRunSystemError = true;
            LastRunSystemErrorReason = errorReason;
            LastRunSystemErrorCode = errorCode;
            GetLogger().Error("Execution", "Project failed to complete successfully. {0}{1}", new object[]{Environment.NewLine, errorReason});
        }

        public void StartRunning(ProjectStartInformation startInformation)
        {          
            // Setting IsRunning first drops the cached stats. The start time setter then fills the
            // StartTime notification value, and the StartedBy setter does the same from the start
            // information.
            IsRunning = true;
            LatestStatusMessage = null;
            LatestBuildID = null;
            CurrentBuildStartTime = DateTime.Now;
            CurrentBuildStartedBy = startInformation.StartedBy;
            CurrentStartMode = startInformation.StartMode;
            // force the status to recache
            ServerMain.Instance.Engine.StatsCache.Remove(ProjectID);
        }

        /// <summary>
        /// Tests active triggers in list order and returns on the first whose IsTriggered is true
        /// after Test, handing back that trigger's output. A throwing trigger has the exception
        /// recorded through SetError and logged, and testing moves on. If nothing fires,
        /// triggerOutput ends as a new TextTriggerOutput, replacing any output from triggers that
        /// tested without firing.
        /// </summary>
        public void TestAllTriggers(out ITriggerOutput triggerOutput)
        {

            // foreach trigger
            foreach (TriggerDef trig in Triggers)
            {
                if (trig.Active)
                {
                    TriggerException triggerEx = null;
                    Exception genEx = null;
                    try
                    {
                        triggerOutput = trig.Test();
                        // A clean Test clears an error left by an earlier failure, so
                        // TriggersInError reflects the latest test.
                        trig.ClearError();
                        if (trig.IsTriggered())
                            return;
                    }
                    catch (TriggerException tex)
                    {
                        trig.SetError(tex);
                        triggerEx = tex;
                    }
                    catch (Exception e)
                    {
                        trig.SetError(e);
                        genEx = e;
                    }
                    // A TriggerException is logged with its own message. Any other exception is
                    // logged with its full text and also added to the application log.
                    if (triggerEx != null)
                        GetLogger().Error(string.Format("Trigger '{0}'", trig.Name), triggerEx.GetFullErrorMessage(false));
                    else if (genEx != null)
                    {
                        String msg = String.Format("An unexpected error occurred testing trigger \"{0}\" ({1}). Please report this error to support@vendor.example.\r\n\r\n{2}",
                                                    trig.Name, trig.DisplayName, genEx
                                                    );

                        Entry log = new Entry("FinalBuilder Server", msg, EntryType.Error);
                        ApplicationLogging.Instance.Entries.Add(log);

                        GetLogger().Error(string.Format("Trigger '{0}'", trig.Name), msg);
                    }
                }
            }

            triggerOutput = new TextTriggerOutput();
        }

        /// <summary>
        /// Returns the first active trigger that fired but keeps looping, so every fired trigger is
        /// reset. _TriggeredBy ends as the last fired trigger's name: if A and C fire, trigger is A
        /// and TriggeredBy() returns "C". When none fires, it returns false with a null trigger and
        /// an empty name.
        /// </summary>
        public bool IsTriggered(out TriggerDef trigger)
        {
            _TriggeredBy = string.Empty;
            trigger = null;
            bool triggered = false;

            foreach (TriggerDef trig in Triggers)
            {
                if (trig.Active)
                {
                    if (trig.IsTriggered())
                    {
                        if (triggered == false)
                        {
                            // Ignore other triggered triggers, just return the 1st one.
                            trigger = trig;
                            triggered = true;
                        }
                        _TriggeredBy = trig.Name;
                        // for daily triggers we need to reset it each time it is triggerd, otherwise it will keep
                        // firing until it is no longer active
                        trig.Reset();
                    }
                }
            }
            return triggered;
        }

        public string TriggeredBy()
        {
            return _TriggeredBy;
        }

        /// <summary>
        /// Handles all the encryption under the hood
        /// </summary>
        public void SetImpersonationPassword(String Password)
        {
            // Pairs with GetImpersonationPassword, which decrypts the stored text into a
            // SecureString.
            ImpersonationPassword = EncryptionHelper.EncryptString(Password);
        }

        public SecureString GetImpersonationPassword()
        {
            return EncryptionHelper.DecryptSecureString(ImpersonationPassword);
        }

        /// <summary>
        /// Trigger variables replace project variables of the same name. With project X=1, Y=2 and
        /// trigger Y=5, the run gets X=1 and Y=5. The overlay works on a collection from
        /// VariableCollection.CreateClone rather than on VariablesToSet.
        /// </summary>
        public VariableDef[] GetVariablesForRun(TriggerDef trigger)
        {
            // trigger not specified, return the default
            if (trigger == null)
            {
                return VariablesToSet.ToArray();
            }
            else
            {
                VariableCollection vars = VariableCollection.CreateClone(VariablesToSet);
                foreach (VariableDef def in trigger.TriggerVariables)
                {
                    vars.Remove(def.Name);
                    vars.Add(def);
                }
               
                return vars.ToArray();
            }
        }

        public int BuildTimeOut { get; set; }

        private void SetNotificationVariables()
        {
            NotificationVariables.SetValue(NotificationVariable.ProjectName, Name);
            NotificationVariables.SetValue(NotificationVariable.ProjectDescription, Description);
            NotificationVariables.SetValue(NotificationVariable.ProjectFilename, ProjectFile);
        }

        public override string ToString()
        {
            return Name;
        }

        /// <summary>
        /// Returns a NullLogger when the engine or its project logging is not available, so callers
        /// such as RunError and trigger testing can log without checking.
        /// </summary>
        internal ILogger GetLogger()
        {
            if (ServerMain.Instance.Engine != null && ServerMain.Instance.Engine.ProjectLogging != null)
                return ServerMain.Instance.Engine.ProjectLogging.GetLoggerForProject(this);
            return new NullLogger();
        }

        /// <summary>
        /// The copy gets a fresh ProjectID from its constructor, and no runtime state is copied.
        /// The encrypted impersonation password is copied as stored. Without CloneNotifications,
        /// the copy keeps the new ProjectNotificationDef made by its constructor.
        /// </summary>
        internal ProjectDef Clone(String newProjectName, ProjectCloneOptions cloneOptions)
        {
            ProjectDef def = new ProjectDef();
            def.Name = newProjectName;
            def.Description = Description;
            def.Group = Group;

            def.ProjectFile = ProjectFile;
            def.PublicCanView = PublicCanView;
            def.ValidateBeforeRun = ValidateBeforeRun;
            def.MaxBuildLogs = MaxBuildLogs;
            def.BuildTimeOut = BuildTimeOut;

            def.ImpersonationUsername = ImpersonationUsername;
            def.ImpersonationPassword = ImpersonationPassword;

            if ((cloneOptions & ProjectCloneOptions.CloneNotifications) == ProjectCloneOptions.CloneNotifications)
            {
                def.Notifications = (ProjectNotificationDef)this.Notifications.Clone();
                if (this.NotificationSettings != null)
                {
                    def.NotificationSettings = (ProjectNotificationSettings)this.NotificationSettings.Clone();
                }
            }

            if ((cloneOptions & ProjectCloneOptions.CloneVariables) == ProjectCloneOptions.CloneVariables)
            {
                def.VariablesToSet = (VariableCollection)this.VariablesToSet.Clone();
            }

            var triggerReferences = new Dictionary<string, string>();

            if ((cloneOptions & ProjectCloneOptions.CloneTriggers) == ProjectCloneOptions.CloneTriggers)
            {
                foreach (var trigger in this.Triggers)
                {
                    TriggerDef newTrigger = (TriggerDef)trigger.Clone();
                    def._Triggers.Add(newTrigger);
                    // Maps each source TriggerID to the clone's TriggerID so condition references
                    // can be rewritten below. Dictionary.Add throws ArgumentException if two
                    // triggers share an id.
                    triggerReferences.Add(trigger.TriggerID, newTrigger.TriggerID);
                }
            }

            if ((cloneOptions & ProjectCloneOptions.CloneConditions) == ProjectCloneOptions.CloneConditions)
            {
                foreach (var condition in this.Conditions)
                {
                    var newCondition = (ConditionDef) condition.Clone();
                    var oldTriggers = newCondition.Triggers;
                    // Condition trigger references are rewritten through the map, and any id not
                    // in it is dropped. When CloneTriggers is off the map is empty, so every
                    // cloned condition ends with no triggers.
                    newCondition.Triggers = new List<string>();
                    foreach (var trigger in oldTriggers)
                    {
                        if (triggerReferences.ContainsKey(trigger))
                            newCondition.Triggers.Add(triggerReferences[trigger]);
                    }
                    def.Conditions.Add(newCondition);
                }
            }

            return def;
        }

        /// <summary>
        /// Set from the start information in StartRunning.
        /// </summary>
        public ProjectStartMode CurrentStartMode
        {
            get;
            set;
        }
    }
}
