/*
 * Builds and wires the server's core services and routes builds through them. The project
 * collection is read from an XML file, or starts empty when the file is absent. A triggered build
 * goes from the trigger queue's BuildTriggered event into the build queue, which asks
 * CanStartProject before raising BeginBuild. The engine then hands the build to the project
 * runner, whose started and stopped events send notifications. Start runs the queues and
 * scheduler, Stop saves configuration before stopping them, and Dispose forces builds to stop and
 * unhooks the handlers.
 */
using System;
using System.Collections.Generic;
using System.IO;
using SolviRia.FinalBuilderServer.Build.Logging;
using SolviRia.FinalBuilderServer.Log;
using SolviRia.FinalBuilderServer.ProjectRunner;
using SolviRia.FinalBuilderServer.ServerAPI;
using SolviRia.FinalBuilderServer.Management;
using SolviRia.FinalBuilderServer.Logging;
using SolviRia.FinalBuilderServer.Conditions;
using SolviRia.FinalBuilderServer.Mail;
using SolviRia.FinalBuilderServer.Mail.Notifications;
using System.Diagnostics;
using SolviRia.FinalBuilderServer.Remoting;

namespace SolviRia.FinalBuilderServer.Engine
{
    /// <summary>
    /// Holds one instance of each server service, shared through the internal properties, and the
    /// handlers that connect their events.
    /// </summary>
    internal class ServerEngine : IDisposable
    {
        /// <summary>
        /// The order of construction matters: _projects must exist before the build and trigger
        /// queues that receive it, and _options before the mail, notification, runner and trigger
        /// services built from its sections.
        /// </summary>
        internal ServerEngine()
        {
            StatsCache = new Cache<ProjectStatsDef>();
            _projectLoggingProvider = new ProjectLoggingProvider();
            if (File.Exists(_ProjectsDataFileLocation))
            {
                // The trigger and condition classes are passed to the deserializer as known types,
                // so the derived trigger and condition entries stored in the XML can be read back.
                // SaveConfigToDisk uses the same list when writing.
                var types = new List<Type>();
                types.AddRange(TriggerRegistry.Instance.GetAvailableClasses());
                types.AddRange(ConditionRegistry.Instance.GetAvailableClasses());

                try
                {
                    _projects = SerializationHelper.DeserializeFromXml<ProjectCollection>(_ProjectsDataFileLocation, types.ToArray());
                }
                catch (Exception ex)
                {
                    // A file that cannot be read stops construction, so the engine never runs with
                    // an empty collection that SaveConfigToDisk would later write over the file.
                    throw new Exception("Failed to deserialize Project collection", ex);
                }
            }
            else
            {
                _projects = new ProjectCollection();
            }
            // Deleting a project removes its queued builds and its logs; see
            // projects_ProjectDeleted.
            _projects.ProjectDeleted += projects_ProjectDeleted;

            _fileManager = new ProjectFileManager();
            _fileManager.LoadProjectFiles();

            _log = new LogManager();
            _options = ServerOptions.LoadOptions();
            // Keeps the trigger queue's polling interval in step when the project options change
            // after startup.
            _options.Project.SettingsUpdated += Project_SettingsUpdated;
            _mailQueue = new MailQueue(_options.Mail);
            // Notifications are sent through the mail queue's Send method, so they leave with the
            // rest of the queued mail.
            _notifications = new NotificationEngine(_mailQueue.Send, _options.Notification);

            _projectRunner = new ProjectRunnerManager(_log, _options.Project);
            _projectRunner.ProjectStarted += ProjectRunner_ProjectStarted;
            _projectRunner.ProjectStopped += ProjectRunner_ProjectStopped;

            // The build queue calls CanStartProject as a gate before each build it would begin.
            _buildQueue = new BuildQueue(_projects, CanStartProject);
            _buildQueue.BeginBuild += Queue_BeginBuild;
            _buildQueue.BuildCondition += Queue_BuildCondition;

            _triggerQueue = new TriggerQueue(_projects, _options.Project.DefaultPollingInterval);
            _triggerQueue.BuildTriggered += TriggerQueue_BuildTriggered;

            _scheduler = new InternalScheduler();
            // The update check runs every 24 hours and stores its result for
            // LatestUpdateInformation, while server registration runs hourly.
            _scheduler.AddWorkItem(new WorkItem("Check for Updates", () => _latestUpdateInformation = ServerAPI.UpdateInformation.CheckForUpdates(), new TimeSpan(24, 0, 0), true));
            _scheduler.AddWorkItem(new WorkItem("Register Server", ManagementHelper.RegisterServer, TimeSpan.FromHours(1), true));

            // Application log entries are copied into the server log, and errors are also copied
            // to the event log, by Instance_ApplicationLogEntryReceived.
            ApplicationLogging.Instance.ApplicationLogEntryReceived += Instance_ApplicationLogEntryReceived;
        }



        private readonly ServerAPI.ProjectCollection _projects;
        private readonly ProjectFileManager _fileManager;
        private readonly ProjectRunnerManager _projectRunner;
        private readonly ProjectLoggingProvider _projectLoggingProvider;

        private readonly LogManager _log;
        private readonly TriggerQueue _triggerQueue;
        private readonly BuildQueue _buildQueue;
        private readonly ServerAPI.ServerOptions _options;
        private readonly MailQueue _mailQueue;
        private readonly NotificationEngine _notifications;
        private readonly InternalScheduler _scheduler;

        /// <summary>
        /// The same path is used to load the collection in the constructor and to save it in
        /// SaveConfigToDisk.
        /// </summary>
        private readonly string _ProjectsDataFileLocation = Path.Combine(ApplicationConfiguration.ApplicationDataPath, "FBServerProjects.xml");
        /// <summary>
        /// Serializes concurrent saves, so the three writes of one save never interleave with those
        /// of another.
        /// </summary>
        private readonly object _saveLock = new object();

        private ServerAPI.UpdateInformation _latestUpdateInformation;

        internal Cache<ProjectStatsDef> StatsCache { get; private set; }

        internal LogManager Log { get { return _log; } }
        internal ProjectRunnerManager ProjectRunner { get { return _projectRunner; } }
        internal MailQueue MailQueue { get { return _mailQueue; } }
        internal ProjectFileManager FileManager { get { return _fileManager; } }
        internal ProjectCollection Projects { get { return _projects; } }
        internal ServerOptions Options { get { return _options; } }
        internal NotificationEngine Notifications { get { return _notifications; } }
        internal BuildQueue Queue { get { return _buildQueue; } }
        internal ServerAPI.UpdateInformation LatestUpdateInformation { get { return _latestUpdateInformation; } }
        internal ProjectLoggingProvider ProjectLogging { get { return _projectLoggingProvider; } }

        /// <summary>
        /// Turns a trigger firing into a queued build. The trigger's TriggerDelay in minutes
        /// becomes the initial queue delay, so a TriggerDelay of 5 holds the build for five
        /// minutes.
        /// </summary>
        private void TriggerQueue_BuildTriggered(object sender, TriggeredEventArgs e)
        {
            var startInfo = (TriggerStartInformation)ProjectStartInformation.Create(e.Project, e.Trigger, e.Project.GetVariablesForRun(e.Trigger), e.Output);
            startInfo.InitialQueueDelay = TimeSpan.FromMinutes(e.Trigger.TriggerDelay);
            _buildQueue.Enqueue(startInfo);
        }

        private void Queue_BeginBuild(object sender, BeginBuildEventArgs e)
        {
            // For triggered starts, the trigger output is stored as a notification variable before
            // the run begins, so notifications sent during the build can include it.
            if (e.StartInformation.StartMode == ProjectStartMode.Trigger)
            {
                var attempt = ((TriggerStartInformation)e.StartInformation).Output;
                e.Project.NotificationVariables.SetValue(NotificationVariable.TriggerMessages, attempt.ToString());
            }
            _projectRunner.RunProject(e.StartInformation);
            ILogger projectLogger = _projectLoggingProvider.GetLoggerForProject(e.Project);
            // Manual starts log the user's full name; every other start mode logs StartedBy.
            if (e.StartInformation.StartMode == ProjectStartMode.Manual)
                projectLogger.Information("Queueing", "Project has been manually started by '{0}'.", ((ManualStartInformation)e.StartInformation).FullName);
            else
                projectLogger.Information("Queueing", "Project has been triggered by '{0}'.", e.StartInformation.StartedBy);
        }

        private void Queue_BuildCondition(object sender, ConditionEventArgs e)
        {
            ILogger projectLogger = _projectLoggingProvider.GetLoggerForProject(e.Project);
            // The log entry uses the unmet condition's own description, for example the fixed text
            // of ProjectQueuedCondition.
            projectLogger.Information("Queueing", "Build condition has not been satisfied - '{0}'", e.Condition.GenerateDescription(e.Project, _projects));
        }

        /// <summary>
        /// A running project is never started twice. A ConcurrentBuilds value of zero or less means
        /// no limit. With a limit of 2 and two builds running, the project stays queued and the
        /// reason is logged.
        /// </summary>
        private bool CanStartProject(ProjectDef project)
        {
            if (project.IsRunning)
                return false;

            if (_options.Project.ConcurrentBuilds > 0 && _projectRunner.RunningBuildCount >= _options.Project.ConcurrentBuilds)
            {
                ILogger loggerForProject = _projectLoggingProvider.GetLoggerForProject(project);
                loggerForProject.Information("Queueing", "Project has been queued as the maximum number of concurrent builds has been reached.");
                Logging.Log.Write.Debug("Engine", "Reached maximum number of concurrent builds, {0} running builds.", _projectRunner.RunningBuildCount.ToString());
                return false;
            }

            return true;
        }

        private void ProjectRunner_ProjectStopped(object sender, ProjectStoppedEventArgs e)
        {
            // buildValues stays null when the stop carries no build id; otherwise the values are
            // read from the project's log session.
            BuildVariableValueDef[] buildValues = null;
            if (!string.IsNullOrEmpty(e.BuildId))
            {
                using (var sessionWrapper = ServerMain.Instance.Engine.Log.GetSession(e.Project.ProjectLogFilename))
                {
                    buildValues = sessionWrapper.Session.GetBuildVariableValues(e.Project.ProjectID, e.BuildId);
                }
            }

            // BuildID is set even when it is null or empty, which replaces any value left from the
            // previous run.
            e.Project.NotificationVariables.SetValue(NotificationVariable.BuildID, e.BuildId);
            switch (e.Type)
            {
                case StopType.Finish:
                    // The message is stored as FailureReason on every finish, and Result alone
                    // chooses between the success and failure notification.
                    e.Project.NotificationVariables.SetValue(NotificationVariable.FailureReason, e.Message);
                    _notifications.SendNotifications(e.Project, e.Result ? NotificationType.Success : NotificationType.Failure, buildValues);
                    break;
                case StopType.Stopped:
                    _notifications.SendNotifications(e.Project, NotificationType.Stopped, buildValues);
                    break;
                case StopType.Error:
                    e.Project.NotificationVariables.SetValue(NotificationVariable.ErrorMessage, e.Message);
                    // Error notifications carry no build values, unlike the other stop types.
                    _notifications.SendNotifications(e.Project, NotificationType.BuildError);
                    break;
                case StopType.TimeOut:
                    _notifications.SendNotifications(e.Project, NotificationType.TimeOut, buildValues);
                    break;
                // Stop types not listed here send no notification.
                default:
                    break;
            }
        }

        private void ProjectRunner_ProjectStarted(object sender, ProjectStartedEventArgs e)
        {
            // Start notifications carry only the new BuildID. Start modes other than Manual and
            // Trigger send nothing.
            BuildVariableValueDef[] buildValues = new BuildVariableValueDef[]
            {
                new BuildVariableValueDef("BuildID", e.StartInformation.BuildId.ToString())
            };

            switch (e.StartInformation.StartMode)
            {
                case ProjectStartMode.Manual:
                    _notifications.SendNotifications(e.Project, NotificationType.StartedManual, buildValues);
                    break;
                case ProjectStartMode.Trigger:
                    _notifications.SendNotifications(e.Project, NotificationType.StartedAuto, buildValues);
                    break;
                default:
                    break;
            }
        }

        private void projects_ProjectDeleted(object sender, ProjectEventArgs e)
        {
            _buildQueue.RemoveProjectFromQueue(e.ProjectId);

            if (_projectLoggingProvider != null)
            {
                _projectLoggingProvider.DestroyLogsForProject(e.ProjectId);
            }
        }

        private void Instance_ApplicationLogEntryReceived(object sender, EntryReceivedEventArgs e)
        {
            // Every exception is swallowed, so a failure while logging, such as an event log that
            // cannot be written, never reaches the code that raised the log entry.
            try
            {
                switch (e.ReceivedEntry.Type)
                {
                    // Configuration entries are treated as errors and also go to the Windows event
                    // log, after the server log, so an event log that cannot be written loses
                    // nothing from the server log.
                    case EntryType.Error:
                    case EntryType.Configuration:
                        Logging.Log.Write.Error(e.ReceivedEntry.Source, e.ReceivedEntry.Message);
                        ServerErrorLogger.LogErrorToEventLog(e.ReceivedEntry.ToString());
                        break;
                    case EntryType.Warning:
                        Logging.Log.Write.Warning(e.ReceivedEntry.Source, e.ReceivedEntry.Message);
                        break;
                    case EntryType.Information:
                        Logging.Log.Write.Information(e.ReceivedEntry.Source, e.ReceivedEntry.Message);
                        break;
                    default:
                        break;
                }
            }
            catch { }
        }

        /// <summary>
        /// Writes the project XML with the same known types used for loading, then the project
        /// files, then the options, all under _saveLock. A failure is always logged, but it is
        /// rethrown only when throwExceptions is true; Stop passes false so shutdown carries on.
        /// </summary>
        internal void SaveConfigToDisk(bool throwExceptions)
        {
            var types = new List<Type>();
            types.AddRange(TriggerRegistry.Instance.GetAvailableClasses());
            types.AddRange(ConditionRegistry.Instance.GetAvailableClasses());

            try
            {
                lock (_saveLock)
                {
                    SerializationHelper.SerializeAsXmlUsingCache(_ProjectsDataFileLocation, _projects, true, "ProjectCollectionArray", types.ToArray());
                    _fileManager.SaveProjectFiles();
                    ServerOptions.SaveOptions(Options);
                }
            }
            catch (Exception ex)
            {
                ApplicationLogging.Instance.Add("Engine", "Failed to save configuration files: " + ex.Message, EntryType.Error);
                if (throwExceptions)
                {
                    throw ex;
                }
            }

        }

        /// <summary>
        /// Configuration is saved first, then the mail queue, trigger queue, build queue and
        /// scheduler are stopped. Running builds are not stopped here; Dispose does that through
        /// ForceAllStop.
        /// </summary>
        internal void Stop()
        {
            ApplicationLogging.Instance.Add("Engine", "FinalBuilder Server stopping", EntryType.Information);
            SaveConfigToDisk(false);

            if (_mailQueue != null)
                _mailQueue.Stop();

            if (_triggerQueue != null)
                _triggerQueue.Stop();

            if (_buildQueue != null)
                _buildQueue.Stop();

            if (_scheduler != null)
                _scheduler.Stop();
        }

        /// <summary>
        /// Starts the trigger queue, the build queue and the scheduler, and returns true in every
        /// case.
        /// </summary>
        internal bool Start()
        {
            ApplicationLogging.Instance.Add("Engine", "FinalBuilder Server starting", EntryType.Information);

            _triggerQueue.Start();
            _buildQueue.Start();
            _scheduler.Start();

            return true;
        }

        private void Project_SettingsUpdated(object sender, EventArgs e)
        {
            _triggerQueue.DefaultPollingInterval = _options.Project.DefaultPollingInterval;
        }

        /// <summary>
        /// Forces all running builds to stop and releases the trigger queue and logging resources,
        /// then detaches every handler the constructor attached.
        /// </summary>
        public void Dispose()
        {
            _projectRunner.ForceAllStop();
            _triggerQueue.Stop();
            _triggerQueue.Dispose();
            _projectLoggingProvider.Dispose();
            _log.Dispose();

            _projects.ProjectDeleted -= projects_ProjectDeleted;
            _options.Project.SettingsUpdated -= Project_SettingsUpdated;
            _projectRunner.ProjectStarted -= ProjectRunner_ProjectStarted;
            _projectRunner.ProjectStopped -= ProjectRunner_ProjectStopped;
            _buildQueue.BeginBuild -= Queue_BeginBuild;
            _buildQueue.BuildCondition -= Queue_BuildCondition;
            _triggerQueue.BuildTriggered -= TriggerQueue_BuildTriggered;
        }
    }

    /// <summary>
    /// Writes errors to the Windows Application event log under the "FinalBuilderServer" source and
    /// echoes them to the console. Creating the source when it is missing needs administrative
    /// rights. Exceptions from the event log are not caught here.
    /// </summary>
    class ServerErrorLogger
    {
        internal static void LogErrorToEventLog(string error)
        {
            string sSource = "FinalBuilderServer";
            string sLog = "Application";

            if (!EventLog.SourceExists(sSource))
                EventLog.CreateEventSource(sSource, sLog);
            
            EventLog.WriteEntry(sSource, error, EventLogEntryType.Error);

            Console.WriteLine(error);
        }

        internal static void LogErrorToEventLog(string error, Exception ex)
        {
            // The exception text is appended straight after error with no separator: "Save failed:
            // " and "Access denied" give "Save failed: Access denied", followed by ",
            // InnerException: " and the inner message when there is one.
            string errorMessage = ex.Message;
            if (ex.InnerException != null)
                errorMessage = errorMessage + ", InnerException: " + ex.InnerException.Message;
            LogErrorToEventLog(error + errorMessage);
        }
    }
}
