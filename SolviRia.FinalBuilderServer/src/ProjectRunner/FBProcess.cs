/*
 * Runs one project build as an external build-engine process and turns the way that process ended
 * into project state changes and start and stop events. ProjectRunnerManager starts one thread per
 * run. That thread marks the project running, opens its log, builds an FBProcess and blocks in
 * StartSynchronously until the process ends. It then reads the newest build-history entry and maps
 * ExitState and ExitCode to StopRunning or RunError, plus a ProjectStopped event. FBProcess shares
 * a named stop event with the child process and escalates from signalling that event to killing
 * the process, while the manager closes the log and drops the thread entry on every path.
 */
using System;
using System.Collections.Generic;
using System.Threading;

using SolviRia.FinalBuilderServer.Management;
using SolviRia.FinalBuilderServer.ProjectRunner.BuildEngine;
using SolviRia.FinalBuilderServer.ProcessRunner;
using SolviRia.FinalBuilderServer.ServerAPI;
using SolviRia.FinalBuilderServer.Logging;
using LogManager = SolviRia.FinalBuilderServer.Log.LogManager;
using System.Security.AccessControl;
using System.Security.Principal;


namespace SolviRia.FinalBuilderServer.ProjectRunner
{
    using Log = SolviRia.FinalBuilderServer.Logging.Log;

    /// <summary>
    /// Wraps one engine process for one project run. State moves through Started, Stopping,
    /// Terminating and back to Idle, and ExitState records how the run ended; the runner reads
    /// ExitState after StartSynchronously returns.
    /// </summary>
    class FBProcess : IDisposable
    {
        private readonly IProcess _Process;
        private readonly ProjectDef _Project;
        private ProcessState _State;
        private ProcessExitState _ExitState;
        /// <summary>
        /// Named event that the child process can wait on for a graceful stop. It stays null when
        /// creation failed, and StartSynchronously closes it and sets it back to null once the run
        /// ends.
        /// </summary>
        private EventWaitHandle _GlobalProcessStopEvent;
        private DateTime _processStartTime;
        private readonly GlobalProjectSettings _globalSettings;
        private readonly IBuildEngine _buildEngine;

        bool disposed;

        internal FBProcess(IBuildEngine buildEngine, ProjectStartInformation startInfo, GlobalProjectSettings globalSettings)
        {
            _buildEngine = buildEngine;
            _Project = startInfo.Project;
            _globalSettings = globalSettings;
            // Must come after the three assignments above, because CreateProcessWrapper reads
            // _buildEngine, _Project and _globalSettings. Its ApplicationException therefore
            // escapes from this constructor.
            _Process = CreateProcessWrapper(startInfo);
        }

        #region [ Private Properties/Methods ]

        



        /// <summary>
        /// Does nothing when the event could not be created, so a stop request then has no effect
        /// until StopProcess reaches the Terminating stage and kills the process.
        /// </summary>
        private void SetStopEvent()
        {
                
            if (_GlobalProcessStopEvent != null)
            {
              _GlobalProcessStopEvent.Set();
            }
        }

        private IProcess CreateProcessWrapper(ProjectStartInformation startInfo)
        {
            // In interactive mode the process is a ManagedProcess with no username or password set
            // here. Only the Win32Process path below gets run-as credentials.
            if (ServerMain.Instance.IsInteractive)
            {
                return new ManagedProcess()
                {
                    WorkingDirectory = _buildEngine.GetWorkingDirectory(),
                    ExecutableFile = _buildEngine.GetExecutablePath(),
                    Arguments = _buildEngine.CreateArguments(startInfo),
                    RedirectStdOut = true
                };
            }
            Win32Process processWrapper= new Win32Process()
            {
                WorkingDirectory = _buildEngine.GetWorkingDirectory(),
                ExecutableFile = _buildEngine.GetExecutablePath(),
                Arguments = _buildEngine.CreateArguments(startInfo),
                RedirectStdOut = true,
            };

            //set up credentials
            if (String.IsNullOrEmpty(_Project.ImpersonationUsername))
            {
                // The project's own account wins; the global account is used only when the
                // project's username is empty. If neither is set, the exception ends construction
                // and lands in the generic catch of RunProjectInThread, which records it as an
                // "FBCMD exception".
                if (String.IsNullOrEmpty(_globalSettings.ImpersonationUsername))
                {
                    throw new ApplicationException("No user has been specified to run the project under in either the project settings or in the build server configuration.");                
                }
                processWrapper.Username = _globalSettings.ImpersonationUsername;
                // The global password is stored encrypted and is decrypted here into a secure
                // string, while the project supplies its password through
                // GetImpersonationPassword.
                processWrapper.Password = EncryptionHelper.DecryptSecureString(_globalSettings.ImpersonationPassword);;
            }
            else
            {                
                processWrapper.Username = _Project.ImpersonationUsername;
                processWrapper.Password = _Project.GetImpersonationPassword();
            }

            return processWrapper;

        }

        #endregion

        #region [ Public Properties/Methods ]
        internal ProcessState State
        {
            get {  return _State; }
        }

        internal ProcessExitState ExitState
        {
            get { return _ExitState; }
        }


        internal Int32 ExitCode
        {
            get { return _Process.ExitCode; }
        }

        internal String ExitErrorMsg
        {
            // Gives the FBErrorCode member name for a known code and an "Unknown error code" text
            // otherwise. The runner uses it only in the fallback branch for other exit codes.
            get { return GetErrorMessageFromCode(_Process.ExitCode); }
        }

        internal String CommandOutput
        {
            get { return _Process.StandardOutput; }
        }

        /// <summary>
        /// Advances the stop by one stage per call, and only while the process is still running.
        /// Traced over three calls: Started signals the event, waits 2 s and moves to Stopping with
        /// ExitState Stopped. Stopping signals again, waits 2 s and moves to Terminating with
        /// ExitState Terminated. Terminating kills the process and returns to Idle.
        /// </summary>
        private void StopProcess()
        {            

            if (_Process.IsRunning)
            {
              if (_State == ProcessState.Started)
                {
                    SetStopEvent();
                    // This sleep blocks the wait loop in StartSynchronously, so every escalation
                    // step adds 2 s before the loop checks again.
                    System.Threading.Thread.Sleep(2000);
                    _State = ProcessState.Stopping;
                    _ExitState = ProcessExitState.Stopped;
                }
                else
                if (_State == ProcessState.Stopping)
                {
                    SetStopEvent();
                    System.Threading.Thread.Sleep(2000);
                    _State = ProcessState.Terminating;
                    _ExitState = ProcessExitState.Terminated;
                }
                else
                if (_State == ProcessState.Terminating)
                {
                    // Only this stage forcibly ends the process; the earlier stages just signal
                    // the shared event.
                    _Process.TerminateProcess();
                    _State = ProcessState.Idle;
                    _ExitState = ProcessExitState.Terminated;
                }
            }
        }

        
        /// <summary>
        /// Blocks the calling thread for the whole build. It sets up the stop event, starts the
        /// process only from Idle, and polls once per wait call to handle a time-out, a stop
        /// request or a terminate request. The stop event is closed on every path.
        /// </summary>
        internal void StartSynchronously()
        {

            _ExitState = ProcessExitState.Normal;
            bool terminateStage1Used = false;
            // In non-interactive mode this is the run-as account chosen by CreateProcessWrapper,
            // and the event's access rules below are granted to it.
            string username = _Process.Username;
           

            //try and create the global event
            try
            {
                bool resultAlreadyCreated;

                EventWaitHandleSecurity eventSecurity = new EventWaitHandleSecurity();
                // Synchronize lets a process running as that account wait on the event, and Modify
                // (added next) lets it set or reset the event.
                EventWaitHandleAccessRule eventSyncPermission = new EventWaitHandleAccessRule(username, EventWaitHandleRights.Synchronize, AccessControlType.Allow);
                eventSecurity.AddAccessRule(eventSyncPermission);
                eventSyncPermission = new EventWaitHandleAccessRule(username, EventWaitHandleRights.Modify, AccessControlType.Allow);
                eventSecurity.AddAccessRule(eventSyncPermission);

                
                // The Global prefix puts the name in the machine-wide namespace, so a process in
                // another session can open it. The project ID makes the name unique per project.
                String eventName = String.Format(@"Global\FBServer{0}.{1}", 7, _Project.ProjectID);
                _GlobalProcessStopEvent = new EventWaitHandle(false, EventResetMode.AutoReset, eventName, out resultAlreadyCreated, eventSecurity);
                // For this constructor, an out value of false means an event with that name
                // already existed, so its access rules are replaced with the ones built above.
                if (!resultAlreadyCreated)
                {
                    _GlobalProcessStopEvent.SetAccessControl(eventSecurity);
                }
                
            }
            catch (IdentityNotMappedException iEx) when (!ServerMain.Instance.IsInteractive)
            {
                // The filter applies only outside interactive mode, where an unknown run-as
                // account makes the run fail. In interactive mode this exception falls to the next
                // catch and the run continues without the event.
                throw new Exception(String.Format("Project could be started as the user '{0}' is not valid. Please make sure that you have correctly spelt the username and domain (if needed) and the correct format has been used (either 'domain\\user' or 'user@domain') if the user is a domain user.", username), iEx);
            }
            catch (Exception ex)
            {
                // Any other failure is logged as a warning and the run goes on with
                // _GlobalProcessStopEvent null.
                ApplicationLogging.Instance.Add("Process Runner", String.Format("Could not create the global wait handle. The ability to gracefully terminate the process has been disabled. {0}{1}", Environment.NewLine, ex), EntryType.Warning);                
            }
          
            try
            {
                if (_State == ProcessState.Idle)
                {
                    _processStartTime = DateTime.Now;
                    _Process.Start();
                    _State = ProcessState.Started;
                }
                else
                {
                    // A second call while a run is active returns here without starting anything.
                    // The finally block still runs and closes this call's event handle.
                    return;
                }
                Boolean projectTimedOut = false;                
                // Each WaitForExit call waits up to 1000 ms, and the body runs once for every call
                // that returns true. That gives the checks below roughly one-second granularity.
                while ( _Process.WaitForExit(1000) )
                {
                    Log.Write.Debug("Project Runner", "--> Waiting for process to finish");

                    // The time-out check is skipped once a stop request has been handled. It is
                    // also skipped when BuildTimeOut is zero or less.
                    if (!terminateStage1Used && _Project.BuildTimeOut > 0)  //Zero = No Time Out
                    {
                        // BuildTimeOut is in minutes; for example, 45 gives a 45-minute limit.
                        // Because terminateStage1Used is not set here, every later tick still over
                        // the limit calls StopProcess again, so a hung build goes Started, then
                        // Stopping, then Terminating, then killed, with up to 30 s of waiting
                        // between stages.
                        TimeSpan timeOut = TimeSpan.FromMinutes(_Project.BuildTimeOut);
                        if (DateTime.Now - _processStartTime > timeOut)
                        {
                            StopProcess();
                            projectTimedOut = true;
                            _Process.WaitForExit(30000); //wait 30 seconds
                        }
                    }
                                        
                    // The first StopRequested seen moves the process one stage (Started to
                    // Stopping) and sets terminateStage1Used. After that, time-outs and repeated
                    // stop requests are ignored.
                    if (!terminateStage1Used && _Project.StopRequested)
                    {
                        StopProcess();
                        terminateStage1Used = true;
                    }
                    else
                        if (terminateStage1Used && _Project.TerminateRequested)
                        {
                            // After a stop, only TerminateRequested escalates further: one tick to
                            // Terminating and the next tick to a kill.
                            StopProcess();
                        }
                    Log.Write.Debug("Project Runner", "<-- Waiting for process to finish");
                }
                // Clears the request flags so the project's next run does not start with a stale
                // stop or terminate request.
                _Project.ResetStopRequest();
                // TimeOut overrides the Stopped or Terminated value that StopProcess set while
                // handling the time-out.
                if (projectTimedOut) _ExitState = ProcessExitState.TimeOut;
                _State = ProcessState.Idle;
            }
            finally
            {
                // Releasing the handle as soon as the run ends frees the named event. Dispose
                // checks for null and so does not close it twice.
                if (_GlobalProcessStopEvent != null)
                {
                 _GlobalProcessStopEvent.Close();
                 _GlobalProcessStopEvent = null;
                }
            }
        }

        private static String GetErrorMessageFromCode(Int32 errorCode)
        {
            if (Enum.IsDefined(typeof(FBErrorCode), errorCode))
            {                
                return Enum.GetName(typeof(FBErrorCode), errorCode);
            }
            else
            {
                return String.Format("Unknown error code: {0}", errorCode);
            }
        }
        #endregion

        #region IDisposable Members

        /// <summary>
        /// Releases all resource used by the <see cref="FBProcess"/> object.
        /// </summary>
        /// <remarks>Call <see cref="Dispose()"/> when you are finished using the <see cref="FBProcess"/>. The <see cref="Dispose()"/> method leaves the
        /// <see cref="FBProcess"/> in an unusable state. After calling <see cref="Dispose()"/>, you must
        /// release all references to the <see cref="FBProcess"/> so the garbage collector can reclaim the memory that
        /// the <see cref="FBProcess"/> was occupying.</remarks>

        public void Dispose()
        {
            Dispose(true);
            // This object will be cleaned up by the Dispose method.
            // Therefore, you should call GC.SupressFinalize to
            // take this object off the finalization queue
            // and prevent finalization code for this object
            // from executing a second time.
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Destroys this instance of <see cref="FBProcess"/>
        /// </summary>
        /// <remarks>This destructor will run only if the Dispose method
        /// does not get called.
        /// Do not provide destructors in types derived from this class.
        /// </remarks>
        ~FBProcess()
        {
            Dispose(false);
        }

        /// <summary>
        /// Dispose()/Destructor() calls into here.
        /// </summary>
        /// <remarks>Dispose() can be called by either the client or the .net framework.<br/>
        /// Finalize() or the destructor can only be called by the .net framework.<br/><br/>
        /// disposing indicates who called it:<br/>
        /// disposing equals true indicates that the client is calling from Dispose()<br/>
        /// disposing equals false indicates that is called from the .net framework.<br/>
        /// disposed indicates if cleanup has already been done.<br/>
        /// </remarks>
        /// <param name="disposing">Dispose(bool disposing) executes in two distinct scenarios.<br/>
        /// If disposing equals true, the method has been called directly or indirectly by a user's code. Managed and unmanaged resources can be disposed.<br/> 
        /// If disposing equals false, the method has been called by the runtime from inside the finalizer and you should not reference other objects. 
        /// Only unmanaged resources can be disposed.</param>
        public void Dispose(bool disposing)
        {
            // Check to see if Dispose has already been called.
            if (!disposed)
            {
                // If disposing equals true, dispose all managed 
                // and unmanaged resources.
                if (disposing)
                {
                    //Release managed resources
                    disposed = true;
                    if (_Process != null)
                    {
                        _Process.Dispose();
                    }
                    if (_GlobalProcessStopEvent != null)
                    {
                        // This is normally already null because StartSynchronously closes the
                        // event in its finally. It is non-null here only if Dispose runs before
                        // that finally.
                        _GlobalProcessStopEvent.Close();
                    }
                }
            }
        }
        #endregion



    }

    #region [ ProjectRunnerManager Class ]
    /// <summary>
    /// Starts each run on its own thread, tracks the live threads by run ID, and raises the
    /// ProjectStarted and ProjectStopped events.
    /// </summary>
    class ProjectRunnerManager
    {
        #region [ Events ]

        internal event ProjectStoppedEventHandler ProjectStopped;
        internal event ProjectStartedEventHandler ProjectStarted;



        #endregion

        #region [ Fields ]
        
        /// <summary>
        /// Maps each run ID to its thread. Adds and removes happen only under _threadLock, so
        /// ForceAllStop can enumerate it while holding the lock.
        /// </summary>
        private readonly Dictionary<Guid, Thread> _runningThreads;
        
        private readonly LogManager _logManager;
        private readonly GlobalProjectSettings _globalProjectSettings;
        private volatile object _threadLock = new object();

        #endregion

        #region [ Constructor ]
        internal ProjectRunnerManager(LogManager logManager, GlobalProjectSettings globalProjectSettings )
        {
            _runningThreads = new Dictionary<Guid, Thread>();
            _logManager = logManager;
            _globalProjectSettings = globalProjectSettings;
        }
        #endregion

        #region [ Properties ]
        internal Int32 RunningBuildCount
        {
            get
            {
                // Reads Count without taking _threadLock.
                return _runningThreads.Count;
            }
        }
        #endregion

        #region [ Internal Methods ]

        internal void OnProjectStarted(ProjectStartInformation startInformation)
        {            
            // Handlers run synchronously on the caller's thread, which for RunProjectInThread is
            // the build's own thread.
            if (ProjectStarted != null)
            {
                ProjectStarted(this, new ProjectStartedEventArgs(startInformation));
            }
        }

        internal void OnProjectStopped(ProjectDef project, string buildId, StopType type,  Boolean result, String message)
        {            
            if (ProjectStopped != null)
            {
                ProjectStopped(this, new ProjectStoppedEventArgs(project, buildId, type, result, message));
            }
        }

        internal void OnProjectStopped(ProjectDef project, StopType type, Boolean result, String message)
        {
            // Passes a null build id, which the runner uses when no log entry is tied to the stop,
            // such as log-open errors, internal errors and forced stops.
            OnProjectStopped(project, null, type, result, message);
        }

        #endregion

        #region [ Public Methods ]

        /// <summary>
        /// Returns as soon as the thread starts; the build itself runs in RunProjectInThread.
        /// </summary>
        internal void RunProject(ProjectStartInformation startParameters)
        {            
            Thread newThread = new Thread(RunProjectInThread);
            ProjectRunnerThreadObject threadObject = new ProjectRunnerThreadObject(startParameters);
            newThread.Name = threadObject.RunId.ToString();
            Log.Write.Debug("Project Runner", "<+> Adding thread to collection: " + startParameters.Project.Name);
            lock (_threadLock)
            {
                // The entry is added before Start, so the removal in the thread's finally always
                // has an entry to remove. Dictionary.Add throws if the run ID is already present.
                _runningThreads.Add(threadObject.RunId, newThread);
            }            
            newThread.Start(threadObject);
        }

        internal void ForceAllStop()
        {            
            lock (_threadLock)
            {
                foreach (KeyValuePair<Guid, Thread> thread in _runningThreads)
                {
                    if (thread.Value.IsAlive)
                    {
                        // Abort raises ThreadAbortException in each live build thread, so their
                        // finally blocks run. Their removal step waits on _threadLock until this
                        // loop releases it, so the dictionary is not changed while it is
                        // enumerated.
                        thread.Value.Abort();
                    }
                }
            }
        }

        #endregion
        
        #region [ Events ]
        /// <summary>
        /// Body of each build thread. A project that is already running is skipped, and the outer
        /// finally removes this thread's entry on every path, including that skip and an abort.
        /// </summary>
        private void RunProjectInThread(object threadObj)
        {            
            ProjectRunnerThreadObject threadObject = threadObj as ProjectRunnerThreadObject;

            try
            {
                var startParameters = threadObject.StartParameters;

                ProjectDef project = startParameters.Project;
                if (!project.IsRunning)
                {
                        Log.Write.Debug("Project Runner", "<-> Set project as running: " + project.Name);
                        project.StartRunning(startParameters);
                                                
                        OnProjectStarted(startParameters);
                        try
                        {
                            // The session is disposed right away; the file stays open until
                            // CloseLogFile in the finally below. On failure the run ends early,
                            // and the inner finally that closes the log is never entered.
                            using (var logSession = ServerMain.Instance.Engine.Log.GetSession(project.ProjectLogFilename))
                            {
                                logSession.Session.OpenLogFile();
                            }
                        }
                        catch (Exception exception)
                        {
                            OnProjectStopped(project, StopType.Error, false, String.Format("Error opening project log: {0}", exception.Message));
                            project.RunError(-1, "Error opening log: " + exception.Message);
                            return;
                        }
                                           
                        try
                        {
                            // The process and its stop event are disposed when this block ends.
                            // Exceptions from construction (such as missing credentials) or from
                            // starting are handled by the catches below.
                            using (FBProcess process = new FBProcess(BuildEngineFactory.Create(), startParameters, _globalProjectSettings))
                            {
                                 Log.Write.Debug("Project Runner", "<-> Starting Finalbuilder process: " + project.Name);
                                 process.StartSynchronously();
                                
                                    String logBuildId = null;
                                    // Starts as an empty subset so the switch can test Count
                                    // safely when no history entry exists.
                                    var latestBuildHistory = new Build.Log_Manager.Subset<BuildHistoryDef>(new BuildHistoryDef[0], 0, 0);
                                    using (var logSession = ServerMain.Instance.Engine.Log.GetSession(project.ProjectLogFilename))
                                    {
                                        
                                        // The code treats Items[0] of this result as the build
                                        // just run and takes its BuildID for the stop event.
                                        latestBuildHistory = logSession.Session.GetBuildHistory(startParameters.Project.ProjectID, false,1,1);
                                        if (latestBuildHistory.Count > 0)
                                        {
                                            var build = latestBuildHistory.Items[0];
                                            logBuildId = build.BuildID;
                                            Log.Write.Debug("Project Runner", "<-> Validating Log file closed: " + project.Name);
                                            // BuildRunning is true when RunStatus is false and
                                            // RunFinish is still OA date 0, meaning the engine
                                            // ended without closing its log entry.
                                            // EnsureLogFinished closes that entry.
                                            if (build.BuildRunning)
                                            {
                                                logSession.Session.EnsureLogFinished(project.ProjectID, logBuildId);
                                            }
                                        }
                                        
                                    }
                                   

                                    // ExitState Normal means no stop, terminate or time-out was
                                    // handled. Only in that case does ExitCode decide success or
                                    // failure.
                                    switch (process.ExitState)
                                    {
                                        case ProcessExitState.Normal:
                                            if (process.ExitCode == 0)
                                            {
                                                // Exit code 0 is the only success path.
                                                project.StopRunning(true);
                                                OnProjectStopped(project, logBuildId, StopType.Finish, true, string.Empty);
                                            }
                                            else if (process.ExitCode == 1)
                                            {
                                                // Exit code 1 is an ordinary build failure. The
                                                // reason text lists each failed action's log errors
                                                // and messages, and it stays empty when no history
                                                // entry exists.
                                                project.StopRunning(false);
                                                String failureReason;
                                                if (latestBuildHistory.Count > 0)
                                                {
                                                    failureReason = BuildHistoryDef.GetExtendedFailureReason(project, latestBuildHistory.Items[0]);
                                                }
                                                else
                                                {
                                                    failureReason = String.Empty;
                                                }
                                                OnProjectStopped(project, logBuildId, StopType.Finish, false, failureReason);
                                            }
                                            else if (process.ExitCode == (Int32)FBErrorCode.LICENSEVIOLATION)
                                            {
                                                project.RunError(process.ExitCode,
                                                                 "FBCmd Error: Invalid FinalBuilder license - FinalBuilder Server requires FinalBuilder Professional Edition");
                                                OnProjectStopped(project, StopType.Error, false,
                                                                 "Invalid FinalBuilder license - FinalBuilder Server requires FinalBuilder Professional Edition");
                                            }
                                            else if (process.ExitCode == (Int32)FBErrorCode.TRIALEXPIRED)
                                            {
                                                project.RunError(process.ExitCode,
                                                                 "FBCmd Error: Your evaluation period for FinalBuilder has ended. Please visit http://www.vendor.example to purchase this product, or contact support@vendor.example to request an extended evaluation.");
                                                OnProjectStopped(project, StopType.Error, false,
                                                                 "Your evaluation period for FinalBuilder has ended. Please visit http://www.vendor.example to purchase this product, or contact support@vendor.example to request an extended evaluation.");
                                            }
                                            else
                                            {
                                                // Any other code is reported with its number, its
                                                // FBErrorCode name if known, and the captured
                                                // standard output.
                                                project.RunError(process.ExitCode,
                                                                 String.Format("FBCmd Error: {0} : {1}{2}{3}",
                                                                               process.ExitCode,
                                                                               process.ExitErrorMsg,
                                                                               Environment.NewLine, process.CommandOutput));
                                                OnProjectStopped(project, logBuildId, StopType.Error, false,
                                                                 String.Format("FBCmd returned {0}: {1}{2}{3}",
                                                                               process.ExitCode,
                                                                               process.ExitErrorMsg,
                                                                               Environment.NewLine,
                                                                               process.CommandOutput));
                                            }
                                            break;
                                        case ProcessExitState.Stopped:
                                            // A stopped build is recorded as unsuccessful,
                                            // whatever exit code the process returned.
                                            project.StopRunning(false);
                                            OnProjectStopped(project, logBuildId, StopType.Stopped, false, string.Empty);
                                            break;
                                        case ProcessExitState.Terminated:
                                            // Terminated comes from the second or later stages of
                                            // StopProcess. The stop event carries no build id
                                            // here.
                                            project.StopRunning(false);
                                            OnProjectStopped(project, StopType.ForceStopped, false, string.Empty);
                                            break;
                                        case ProcessExitState.TimeOut:
                                            project.StopRunning(false);
                                            project.TimedOut = true;
                                            if (latestBuildHistory.Count > 0)
                                            {
                                                // Marks only the history item fetched above as timed
                                                // out.
                                                latestBuildHistory.Items[0].BuildTimedOut = true;
                                            }
                                            OnProjectStopped(project, logBuildId, StopType.TimeOut, false, string.Empty);
                                            break;
                                    }
                            }
                        }
                        catch (ProcessException ex)
                        {
                            ApplicationLogging.Instance.Add("Project Runner", String.Format("A process exception occured while attempting to start project '{0}'.", project.Name), ex, EntryType.Error);
                            // A ProcessException can carry separate roaming and local profile load
                            // errors, and each one present gets its own log entry.
                            if (!String.IsNullOrEmpty(ex.RoamingProfileLoadError))
                            {
                                ApplicationLogging.Instance.Add("Project Runner", String.Format("The following error occured while attempting to load the user's roaming profile: {0}.", ex.RoamingProfileLoadError), EntryType.Error);
                            }
                            if (!String.IsNullOrEmpty(ex.LocalProfileLoadError))
                            {
                                ApplicationLogging.Instance.Add("Project Runner", String.Format("The following error occured while attempting to load the user's local profile: {0}.", ex.LocalProfileLoadError), EntryType.Error);
                            }
                            
                            // Uses -1 as the run-error code because no process exit code exists on
                            // this path.
                            project.RunError(-1, ex.Message);
                            OnProjectStopped(project, StopType.Error, false, String.Format("Internal Error: {0}", ex.Message));
                        }
                        catch (Exception ex)
                        {
                            ApplicationLogging.Instance.Add("Project Runner", String.Format("An unexpected exception occured while attempting to start project '{0}'.", project.Name), ex, EntryType.Error);
                            project.RunError(-1, "FBCMD exception: " + ex.Message);
                            OnProjectStopped(project, StopType.Error, false, String.Format("Internal Error: {0}", ex.Message));
                        }
                        finally
                        {
                            // Runs after every path past the log-open step, so a log that opened
                            // is always closed, even after an exception.
                            Log.Write.Debug("Project Runner", "<-> Closing Log file: " + project.Name);
                            using (var logSession = ServerMain.Instance.Engine.Log.GetSession(project.ProjectLogFilename))
                            {
                                logSession.Session.CloseLogFile();
                            }
                        }
                }
            }
            finally
            {
                Log.Write.Debug("Project Runner", "<-> Removing thread from collection: " + threadObject.RunId);
                lock (_threadLock)
                {
                    // Runs even when the project was already running or the thread was aborted, so
                    // RunningBuildCount does not keep stale entries.
                    _runningThreads.Remove(threadObject.RunId);
                }
                Log.Write.Debug("Project Runner", "<-> Thread removed from collection: " + threadObject.RunId);
            }
        }
        #endregion
    }
    #endregion
}
