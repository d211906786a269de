/*
 * Remote contract of the build server, covering projects, triggers, conditions, build logs,
 * queues, metrics, settings, files, logs, suspension and unit tests. Most members that change
 * state take an authentication token first, while many read-only queries take none, so callers
 * pass it only where the signature asks. Projects are addressed by name almost everywhere, with
 * GetProjectById as the lookup by id. Conditions are keyed by Guid, and triggers and builds by
 * string IDs.
 */
using System;
using System.Collections.Generic;

using SolviRia.FinalBuilderServer.Build;
using SolviRia.FinalBuilderServer.Build.Log_Manager;
using SolviRia.FinalBuilderServer.Conditions;
using SolviRia.FinalBuilderServer.Engine;
using SolviRia.FinalBuilderServer.Logging;
using SolviRia.FinalBuilderServer.Mail.Notifications;
using SolviRia.FinalBuilderServer.Management.Authentication;
using SolviRia.FinalBuilderServer.ServerAPI;
using SolviRia.FinalBuilderServer.ServerAPI.UpdatableObject;
using SolviRia.FinalBuilderServer.Triggers.Output;


namespace SolviRia.FinalBuilderServer.Remoting
{
    public interface IFBServerManager
    {
        #region Projects

        ProjectDef GetProject(string authenticationToken, String name);
        ProjectDef GetProjectById(string authenticationToken, String id);

        /// <summary>
        /// Takes an IProjectFilter, whose IncludeProject answers true or false for a single
        /// ProjectDef.
        /// </summary>
        ProjectCollection GetProjectCollection(string authenticationToken, IProjectFilter Filter);

        List<string> GetProjectGroups(string authenticationToken);

        void ResetProjectHistory(string authenticationToken, string name);

        /// <summary>
        /// Entries are keyed by project name and LoginID. Type is a NotificationType bit set, so
        /// one entry can hold several kinds, for example Success | Failure.
        /// </summary>
        void AddProjectNotification(string authenticationToken, string ProjectName, string LoginID, NotificationType Type);
        void DeleteProjectNotification(string authenticationToken, string ProjectName, string LoginID);
        void UpdateProjectNotification(string authenticationToken, string ProjectName, string LoginID, NotificationType Type);

        /// <summary>
        /// A per-project template is identified by project and template name;
        /// RemoveProjectNotificationTemplate takes the same pair.
        /// </summary>
        void UpdateProjectNotificationTemplate(string authenticationToken, String ProjectName, String TemplateName, String MessageSubject, String MessageBody);
        void RemoveProjectNotificationTemplate(string authenticationToken, string ProjectName, string TemplateName);
        void ResetGlobalNotificationTemplate(string authenticationToken, string templateName);

        /// <summary>
        /// GetConditionDescription takes the same project name and Guid pair but no token.
        /// </summary>
        ConditionDef GetCondition(string authenticationToken, string projectName, Guid conditionId);
        string GetConditionDescription(string projectName, Guid conditionId);

        #endregion

        #region Trigger Managment

        TriggerDef GetTriggerForProject(string authenticationToken, string projectName, string triggerID);

        string[] GetAvailableTriggers();

        #endregion

        #region Build Information

        /// <summary>
        /// The paged overload takes start and pageSize and returns a Subset. The next overload
        /// takes a from and to date and returns a plain array.
        /// </summary>
        Subset<BuildHistoryDef> GetBuildHistory(string projectName, bool includeDeleted, int start, int pageSize);
        BuildHistoryDef[] GetBuildHistory(string projectName, DateTime fromDate, DateTime toDate);
        BuildHistoryDef GetBuildHistoryItem(string projectName, String BuildID);

        /// <summary>
        /// Log rows are addressed by project name and build ID, plus a row ID for a single row;
        /// GetBuildLogRunningRows takes only the project.
        /// </summary>
        BuildLogRowDef GetBuildLogRow(string projectName, String buildId, string rowId);
        BuildLogRowDef[] GetBuildLogRows(string projectName, String BuildID, String ParentID, bool GetKids);
        BuildLogRowDef[] GetBuildLogErrorRows(string projectName, String buildId);
        BuildLogRowDef[] GetBuildLogIgnoredErrorRows(string projectName, String buildId);
        BuildLogRowDef[] GetBuildLogRunningRows(String projectName);
        BuildLogRowDef[] GetBuildLogRowsFromKeyword(string projectName, string buildId, string keyword);

        String GetEntireBuildLog(String ProjectName, String BuildID);

        /// <summary>
        /// Deleting a log requires a token, which none of the log reads above take.
        /// </summary>
        void DeleteBuildLog(String authenticationToken, String projectName, String BuildID);

        BuildVariableValueDef[] GetBuildVariables(String projectName, String buildId);

        Artifact[] GetBuildArtifacts(String projectName, string buildID);

        FileModificationItem[] GetTriggerOutputFromLog(string projectName, String buildID);

        #endregion

        #region Build Queue Management

        BuildQueueItem GetNextBuildQueueItem(string projectName);

        #endregion

        #region Metrics
        
        MetricCategories GetMetricCategories(string projectName);
        MetricCollection GetMetricData(string projectName, string category, bool includeFailed, DateTime fromDate, DateTime toDate);
        /// <summary>
        /// Because names is params, any number of metric names can follow the category, including
        /// none.
        /// </summary>
        MetricValue[] GetMetricValues(string projectName, string buildID, string category,params string[] names);

        /// <summary>
        /// Generic read of one value: the caller chooses T, and the category and name pick the
        /// metric.
        /// </summary>
        T GetSingleMetricValue<T>(string projectName, string buildID, string category, string name);

        #endregion

        #region Definition Management

        ConditionDef[] CheckProjectManualStart(string projectName);

        #endregion

        #region Server Management

        ServerOptions GetServerOptions();

        void UpdateServerOptions(string authenticationToken, MailSettings MailSettingsObj, AppearanceSettings AppearanceSettingsObj, GlobalProjectSettings projectSettingsObj, GlobalSettings globalSettingsObj);

        void UpdateGlobalTemplate(string authenticationToken, string TemplateName, string messageSubject, string messageBody);

        void SendEmail(String name, String address, String subject, String message);

        UpdateInformation CheckForUpdates();

        string GetProductVersion();

        /// <summary>
        /// An out parameter, so errorMessage is assigned on every normal return whatever the bool
        /// result.
        /// </summary>
        bool SendPasswordReminder(string username, out string errorMessage);

        #endregion

        #region Project Management

        /// <summary>
        /// Every setting is passed positionally. UpdateProject also takes oldName and newName, and
        /// a PollingInterval that AddProject lacks.
        /// </summary>
        void AddProject(string authenticationToken, String name, String description, String group, String projectFilename, bool validate, bool publicView, int MaxBuildLogs, bool uniqueLog, int timeout, string ImpersonationUsername, string ImpersonationPassword);

        void UpdateProject(string authenticationToken, String oldName, String newName, String newDscription, string group, String projectFilename, bool validate, bool publicView, int MaxBuildLogs, bool uniqueLog, int timeout, string ImpersonationUsername, string ImpersonationPassword, int PollingInterval);

        void DeleteProject(string authenticationToken, String name);

        void CloneProject(string authenticationToken, String name, String newProjectName, ProjectCloneOptions cloneOptions);

        /// <summary>
        /// Both overloads take the queue flag; the second also passes VariableDef values and
        /// undefineExisting.
        /// </summary>
        void StartProject(string authenticationToken, String name, bool queue);

        void StartProject(string authenticationToken, String name, bool queue, VariableDef[] variables, bool undefineExisting);

        void StopProject(string authenticationToken, String name);

        #endregion

        #region Project Variable Managment
        /// <summary>
        /// Variables are deleted by name but added and updated as whole VariableDef objects.
        /// </summary>
        void DeleteProjectVariable(string authenticationToken, string projectName, String variableName);

        void AddProjectVariable(string authenticationToken, string projectName, VariableDef variable);

        void UpdateProjectVariable(string authenticationToken, string projectName, VariableDef variable);

        VariableInformation[] GetProjectVariables(String ProjectName, bool includeMacro);
        #endregion

        #region Project Responsibility Managment
        /// <summary>
        /// Responsibility is set with a username and a comment and removed without naming a user;
        /// GetCurrentProjectResponsibility takes no token.
        /// </summary>
        void SetProjectResponsibility(String authenticationToken, String projectName, String username, String comment);

        ProjectFailureResponsibility GetCurrentProjectResponsibility(String projectName);

        void RemoveCurrentProjectResponsibility(String authenticationToken, String projectName);
        #endregion

        #region Project file access

        string[] GetProjectOverrideAllowList(string authenticationToken, string projectName);

        string[] GetProjectOverrideDenyList(string authenticationToken, string projectName);

        ProjectFileCollection GetProjectFilesCollection(bool includeDependentProjects);

        /// <summary>
        /// One overload uploads a FileName with its bytes; the other takes only a projectFilePath.
        /// </summary>
        void AddProjectFile(String authenticationToken, String FileName, byte[] bytData);

        void AddProjectFile(String authenticationToken, String projectFilePath);

        void DeleteProjectFile(String authenticationToken, String FileName);

        byte[] GetProjectFile(String authenticationToken, String Filename);

        #endregion

        #region Trigger Management

        /// <summary>
        /// Triggers are added and updated as TriggerDef objects but deleted by a string triggerId.
        /// </summary>
        void AddTrigger(String authenticationToken, String projectName, TriggerDef newTrigger);

        void UpdateTrigger(String authenticationToken, String projectName,
            TriggerDef theTrigger, bool resetLastTriggered);

        void DeleteTrigger(String authenticationToken, String projectName, String triggerId);

        #endregion

        #region Trigger Condition Management

        /// <summary>
        /// Conditions are added and updated as ConditionDef objects but deleted by Guid, the same
        /// key GetCondition uses.
        /// </summary>
        void AddCondition(string authenticationToken, string projectName, ConditionDef newCondition);

        void UpdateCondition(string authenticationToken, string projectName, ConditionDef condition);

        void DeleteCondition(string authenticationToken, string projectName, Guid conditionId);

        BaseRegistry<TriggerDef> GetTriggerRegistry();
        BaseRegistry<ConditionDef> GetTriggerConditionRegistry();

        TimeSpan GetTriggerRunDuration(string authenticationToken, string projectName, string triggerId);

        void TerminateTrigger(string authenticationToken, string projectName, string triggerId);

        #endregion

        #region Application Logging

        String[] GetApplicationLogFileNames();

        /// <summary>
        /// Takes a start entry and a count for one log file; GetProjectLogMessages also takes a
        /// token, a project and a file name.
        /// </summary>
        LogEntry[] GetApplicationLogEntries(String fileName, int startEntry, int count);

        String[] GetProjectLogFileNames(string authenticationToken, String name);

        LogEntry[] GetProjectLogMessages(string authenticationToken, String name, String logFileName, int startEntry, int count);

        #endregion

        #region Build Queueing

        bool IsProjectQueued(string projectName);

        /// <summary>
        /// The only member that takes a ClientAuthentication object instead of a token string.
        /// </summary>
        BuildQueueItem[] GetQueuedBuilds(ClientAuthentication authentication);

        /// <summary>
        /// Items pass as whole BuildQueueItem objects, and none of the three queue changes here
        /// takes a token.
        /// </summary>
        void RemoveBuildFromQueue(BuildQueueItem item);

        void ReevaluateQueueItem(BuildQueueItem item);

        void ClearBuildQueue();

        #endregion

        #region Project Suspending

        /// <summary>
        /// Takes suspendFor as a TimeSpan and a reason string; SuspendAllProjects takes the same
        /// pair without a project.
        /// </summary>
        void SuspendProject(string authenticationToken, string projectName, TimeSpan suspendFor, string reason);

        void SuspendAllProjects(string authenticationToken, TimeSpan suspendFor, string reason);

        void ResumeProject(string authneticationToken, string projectName);

        void ResumeAllSuspendedProjects(string authenticationToken);

        bool AllProjectsSuspended();

        /// <summary>
        /// Returns a bool and passes the limit back through an out int, which is assigned on every
        /// normal return.
        /// </summary>
        bool IsConcurrentLimitReached(out int concurrentLimit);

        #endregion

        #region Unit Tests
        /// <summary>
        /// Summaries are listed per build; GetUnitTestRun also needs an actionID.
        /// </summary>
        FBUnitTestSummary[] GetUnitTestSummaries(string projectName, string buildID);

        FBUnitTestRun GetUnitTestRun(string projectName, string buildID, string actionID);
        #endregion
    }
}
