/*
 * Serves the operations remote clients call against the build server, turning each into work on
 * the shared engine reached through ServerMain.Instance.Engine: its project collection, build
 * queue, per-project log sessions, project file manager, options and notifications. Project-level
 * changes usually start with CheckPermissionProject, which resolves the project under the
 * visibility rules of GetProject and CanViewProject, then checks authentication and project-scoped
 * authorization. Server-wide actions use CheckPermission instead. After a change, many methods
 * call SaveConfigToDisk(true) to persist the configuration. Build log reads open a
 * LogSessionWrapper on the project's log file inside a using block, so each call holds a session
 * only for its own query.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime;
using System.Runtime.Remoting;
using System.IO;
using System.Security.Cryptography;

using SolviRia.FinalBuilderServer.Build;
using SolviRia.FinalBuilderServer.Conditions;
using SolviRia.FinalBuilderServer.Engine;
using SolviRia.FinalBuilderServer.Remoting;
using SolviRia.FinalBuilderServer.ServerAPI;
using SolviRia.FinalBuilderServer.ServerAPI.Exceptions;
using SolviRia.FinalBuilderServer.ServerAPI.UpdatableObject;
using SolviRia.FinalBuilderServer.Build.Logging;
using SolviRia.FinalBuilderServer.Log;
using SolviRia.FinalBuilderServer.Mail;
using SolviRia.FinalBuilderServer.Mail.Notifications;
using SolviRia.FinalBuilderServer.Triggers;
using SolviRia.FinalBuilderServer.ProjectRunner;
using SolviRia.FinalBuilderServer.Logging;

using SolviRia.FinalBuilderServer.Management;
using SolviRia.FinalBuilderServer.Management.Authentication;
using SolviRia.FinalBuilderServer.Management.Authorization;
using SolviRia.FinalBuilderServer.Management.Roles;
using SolviRia.FinalBuilderServer.Management.Users;
using SolviRia.FinalBuilderServer.Management.Remoting;
using SolviRia.FinalBuilderServer.Build.Log_Manager;
using SolviRia.FinalBuilderServer.Triggers.Output;

namespace SolviRia.FinalBuilderServer
{
    /// <summary>
    /// Derives from MarshalByRefObject so remoting clients work with this server-side instance
    /// through a proxy instead of receiving a copy.
    /// </summary>
    public class FBServerManager : MarshalByRefObject, IFBServerManager
    {
        public void ResetProjectHistory(string authenticationToken, string name)
        {
            // The caller is checked against ModifyProjects and CreateProjects on this project;
            // GetProject inside the check also enforces visibility.
            CheckPermissionProject(authenticationToken, name, Permission.ModifyProjects, Permission.CreateProjects);

            ProjectDef project = GetProject(authenticationToken, name);

            // History is only reset for a project that is not running.
            if (project.IsRunning)
            {
                throw new Exception("Can not reset project history while the project is running.");
            }

            using (LogSessionWrapper session = ServerMain.Instance.Engine.Log.GetSession(project.ProjectLogFilename))
            {
                session.Session.ResetBuildHistory(project.ProjectID);
            }

            // Clearing Stats makes GetProjectCollection regroup this project and reload its
            // statistics on the next call.
            project.Stats = null;
        }

        /// <summary>
        /// The allow list is tested first and wins; otherwise the caller needs the server-wide
        /// view-projects permission and the project must not be on the deny list. Example: an ID in
        /// both AllowedProjects and DeniedProjects returns true at the first test; an ID only in
        /// DeniedProjects returns false even with view-all permission; a null user returns false.
        /// </summary>
        private static bool CanViewProject(User user, string projectId, string authenticationToken)
        {
            if (user == null)
            {
                return false;
            }
            if (user.AllowedProjects.Contains(projectId))
            {
                return true;
            }
            bool canViewAllProjects = ServerMain.Instance.HasViewProjectsPermission(authenticationToken);
            bool hasProjectDenied = user.DeniedProjects.Contains(projectId);
            if (canViewAllProjects && !hasProjectDenied)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// A null or empty name returns null instead of throwing. An unknown name throws
        /// ProjectNotFoundException, and a non-public project the caller cannot see throws
        /// ProjectNotAccessibleException.
        /// </summary>
        public ProjectDef GetProject(string authenticationToken, string name)
        {
            if (!string.IsNullOrEmpty(name))
            {
                if (!ServerMain.Instance.Engine.Projects.Contains(name))
                {
                    throw new ProjectNotFoundException(name);
                }

                ProjectDef project = ServerMain.Instance.Engine.Projects[name];

                //first attempt to get the user
                User currentUser = null;
                // Any exception from the user lookup is discarded, leaving currentUser null, so
                // the caller is then handled as anonymous and only public projects pass the test
                // below.
                try
                {
                    ManagementHelper.AuthenticationService(x =>
                    {
                        currentUser = x.GetUser(authenticationToken);
                    });
                }
                catch
                {
                }

                //if this is not a public project, and they dont have the ability to see all projects, and the project is not in their allowed list
                //then throw an authorisation exception
                if (!project.PublicCanView && (currentUser == null || !CanViewProject(currentUser, project.ProjectID, authenticationToken)))
                {
                    // Public projects skip CanViewProject entirely, so anonymous callers reach
                    // them.
                    throw new ProjectNotAccessibleException();
                }

                return project;
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// Builds the list of visible projects the filter accepts and refreshes derived data on the
        /// project objects themselves: the latest status message of running projects, and
        /// statistics for projects whose cached values cannot be reused. Statistics are fetched
        /// with one query per log file instead of one per project.
        /// </summary>
        public ProjectCollection GetProjectCollection(string authenticationToken, IProjectFilter Filter)
        {
            ProjectCollection collection = new ProjectCollection();
            Dictionary<string, List<ProjectDef>> groupedProjects = new Dictionary<string, List<ProjectDef>>();

            User currentUser = null;
            // As in GetProject, a failed user lookup means anonymous access to public projects
            // only.
            try
            {
                ManagementHelper.AuthenticationService(x =>
                {
                    currentUser = x.GetUser(authenticationToken);
                });
            }
            catch
            {
            }

            //get a list of the projects
            foreach (ProjectDef curProject in ServerMain.Instance.Engine.Projects)
            {
                //projects are shown if the are public, or if the current user can see all projects, or the project is in the users allowed
                //projects list
                if (!curProject.PublicCanView && (currentUser == null || !CanViewProject(currentUser, curProject.ProjectID, authenticationToken)))
                {
                    // Hidden projects are skipped before the filter runs, so the filter never sees
                    // them.
                    continue;
                }

                if (Filter.IncludeProject(curProject))
                {
                    collection.Add(curProject);
                    //were we to request stats for all projects at once, the concurrent access to the
                    //db becomes unmanageable, especially if there are lots of projects and a relatively slow computer
                    //so I group them by their logfile and request stats one group at a time
                    if (curProject.IsRunning)
                    {
                        using (LogSessionWrapper sessionWrapper = ServerMain.Instance.Engine.Log.GetSession(curProject.ProjectLogFilename))
                        {
                            // A running project without a known LatestBuildID takes it from the
                            // newest history entry, but only when that entry is itself still
                            // running.
                            if (string.IsNullOrEmpty(curProject.LatestBuildID))
                            {
                                // Deleted builds are excluded, and start 1 with page size 1 asks
                                // for a single history entry.
                                Subset<BuildHistoryDef> history = sessionWrapper.Session.GetBuildHistory(curProject.ProjectID, false, 1, 1);
                                if (history.Count > 0 && history.Items[0].BuildRunning)
                                {
                                    curProject.LatestBuildID = history.Items[0].BuildID;
                                }
                            }
                            if (!string.IsNullOrEmpty(curProject.LatestBuildID))
                            {
                                // The status text is the Build_Status metric in the Build_Info
                                // category of that build.
                                curProject.LatestStatusMessage = sessionWrapper.Session.GetSingleMetricValue<string>
                                    (
                                        curProject.ProjectID,
                                        curProject.LatestBuildID,
                                        "Build_Info",
                                        "Build_Status"
                                    );
                            }
                        }
                    }
                    // Stats are reloaded for running projects, projects absent from StatsCache,
                    // and projects whose Stats were cleared, for example by ResetProjectHistory;
                    // all others keep their current Stats.
                    if (curProject.IsRunning || !ServerMain.Instance.Engine.StatsCache.IsCached(curProject.ProjectID) || curProject.Stats == null)
                    {
                        // Groups by log file name. Example: A and B log to one file and C to
                        // another; the loop below opens two sessions, querying [A, B] and then
                        // [C].
                        if (!groupedProjects.ContainsKey(curProject.ProjectLogFilename))
                        {
                            groupedProjects.Add(curProject.ProjectLogFilename, new List<ProjectDef>());
                        }
                        groupedProjects[curProject.ProjectLogFilename].Add(curProject);
                    }
                }
            }
            //now iterate through the grouped list, requesting stats for each file separately
            foreach (KeyValuePair<string, List<ProjectDef>> currentPair in groupedProjects)
            {
                // Collects the IDs of this group so the whole group is answered by a single
                // GetProjectStatistics call.
                List<string> currentIds = new List<string>();
                foreach (ProjectDef curProject in currentPair.Value)
                {
                    currentIds.Add(curProject.ProjectID);
                }
                ProjectStatsCollection statsCollection;
                using (LogSessionWrapper sessionWrapper = ServerMain.Instance.Engine.Log.GetSession(currentPair.Key))
                {
                    statsCollection = sessionWrapper.Session.GetProjectStatistics(currentIds.ToArray());
                }
                foreach (ProjectDef curProject in currentPair.Value)
                {
                    // A project missing from the result gets ProjectStatsDef.Empty rather than
                    // null.
                    ProjectStatsDef stats = statsCollection.Contains(curProject.ProjectID) ? statsCollection[curProject.ProjectID] : ProjectStatsDef.Empty;
                    // Only projects that are not running are cached; running ones are regrouped on
                    // every call by the test above anyway.
                    if (!curProject.IsRunning)
                    {
                        ServerMain.Instance.Engine.StatsCache.Add(curProject.ProjectID, stats);
                    }
                    curProject.Stats = stats;
                }
            }
            return collection;
        }

        /// <summary>
        /// Without a token only public projects' groups are requested; with one, private groups are
        /// included when the token authenticates. Unlike GetProject, an exception from the
        /// authentication service is not caught here.
        /// </summary>
        public List<string> GetProjectGroups(string authenticationToken)
        {
            bool includePrivateProjects = false; //default to false so we only show public projects
            if (!string.IsNullOrEmpty(authenticationToken))
            {
                ManagementHelper.AuthenticationService(s =>
                {
                    includePrivateProjects = s.IsAuthenticated(authenticationToken);
                });
            }

            return ServerMain.Instance.Engine.Projects.GetGroups(includePrivateProjects);
        }

        /// <summary>
        /// Resolves the project by name and reads the variable values recorded for the build from
        /// its log file; the session is disposed when the using block exits, after the result is
        /// computed.
        /// </summary>
        public BuildVariableValueDef[] GetBuildVariables(string projectName, string buildId)
        {
            ProjectDef project = ServerMain.Instance.Engine.Projects[projectName];
            using (LogSessionWrapper session = ServerMain.Instance.Engine.Log.GetSession(project.ProjectLogFilename))
            {
                return session.Session.GetBuildVariableValues(project.ProjectID, buildId);
            }
        }

        public Artifact[] GetBuildArtifacts(string projectName, string buildID)
        {
            // An empty string also raises ArgumentNullException here, not ArgumentException.
            if (string.IsNullOrEmpty(projectName)) throw new ArgumentNullException("projectName");
            if (string.IsNullOrEmpty(buildID)) throw new ArgumentNullException("buildID");

            ProjectDef project = ServerMain.Instance.Engine.Projects[projectName];
            using (LogSessionWrapper session = ServerMain.Instance.Engine.Log.GetSession(project.ProjectLogFilename))
            {
                return session.Session.GetBuildArtifacts(project.ProjectID, buildID);
            }
        }

        /// <summary>
        /// Returns the file modification items stored for the build in the project's log file.
        /// </summary>
        public FileModificationItem[] GetTriggerOutputFromLog(string projectName, string buildID)
        {
            if (string.IsNullOrEmpty(projectName)) throw new ArgumentNullException("projectName");
            if (string.IsNullOrEmpty(buildID)) throw new ArgumentNullException("buildID");

            ProjectDef project = ServerMain.Instance.Engine.Projects[projectName];
            using (LogSessionWrapper session = ServerMain.Instance.Engine.Log.GetSession(project.ProjectLogFilename))
            {
                return session.Session.GetTriggerOutput(project.ProjectID, buildID);
            }
        }

        #region Queued Project Functions

        public BuildQueueItem GetNextBuildQueueItem(string projectName)
        {
            return ServerMain.Instance.Engine.Queue.FindNextBuildQueueItem(projectName);
        }
        public bool IsProjectQueued(string projectName)
        {
            ProjectDef project = ServerMain.Instance.Engine.Projects[projectName];
            // If the project lookup yields null the result is false and the queue is not searched.
            return project != null && ServerMain.Instance.Engine.Queue.FindNextBuildQueueItem(projectName) != null;
        }
        /// <summary>
        /// Only BuildQueueItemID is used, so a client-side copy of the item works as long as its ID
        /// matches a queued entry.
        /// </summary>
        public void RemoveBuildFromQueue(BuildQueueItem item)
        {
            ServerMain.Instance.Engine.Queue.Remove(item.BuildQueueItemID);
        }
        public void ReevaluateQueueItem(BuildQueueItem item)
        {
            // Removes the delay held by the queued entry with this ID, again matched by ID only.
            ServerMain.Instance.Engine.Queue.RemoveDelay(item.BuildQueueItemID);
        }
        public void ClearBuildQueue()
        {
            // Empties the whole queue, across all projects.
            ServerMain.Instance.Engine.Queue.RemoveAll();
        }

        #endregion

        #region Project Functions

        public void AddProject
        (
            string authenticationToken,
            string name,
            string description,
            string group,
            string projectFilename,
            bool validate,
            bool publicView,
            int MaxBuildLogs,
            bool uniqueLog,
            int timeout,
            string ImpersonationUsername,
            string ImpersonationPassword
        )
        {
            // The project does not exist yet, so only the server-wide CreateProjects permission
            // can be checked.
            CheckPermission(authenticationToken, Permission.CreateProjects);

            ServerMain.Instance.Engine.Projects.AddNewProject(name, description, group, projectFilename, validate, publicView, MaxBuildLogs, uniqueLog, timeout, ImpersonationUsername, ImpersonationPassword);

            // The configuration is saved straight after AddNewProject returns, so the new project
            // persists.
            ServerMain.Instance.Engine.SaveConfigToDisk(true);
        }

        /// <summary>
        /// Renames and reconfigures a project, then sends the BuildEdit notification and writes an
        /// entry to the project's own log.
        /// </summary>
        public void UpdateProject
        (
            string authenticationToken,
            string oldName,
            string newName,
            string newDescription,
            string group,
            string projectFilename,
            bool validate,
            bool publicView,
            int MaxBuildLogs,
            bool uniqueLog,
            int timeout,
            string ImpersonationUsername,
            string ImpersonationPassword,
            int PollingInterval
        )
        {
            // The permission check, update and save share one try, so the same "Failed to persist"
            // entry is logged whichever step throws, and the exception then propagates unchanged.
            try
            {
                CheckPermissionProject(authenticationToken, oldName, Permission.ModifyProjects, Permission.CreateProjects);

                ServerMain.Instance.Engine.Projects.UpdateProject(oldName, newName, newDescription, group, projectFilename, validate, publicView, MaxBuildLogs, uniqueLog, timeout, ImpersonationUsername, ImpersonationPassword, PollingInterval);

                ServerMain.Instance.Engine.SaveConfigToDisk(true);
            }
            catch
            {
                ApplicationLogging.Instance.Add("Build Service", string.Format("Failed to persist changes to project '{0}' to disk.", oldName), EntryType.Error);
                throw;
            }

            // The editor's display name is looked up only after the update and save succeeded.
            string editedBy = string.Empty;
            ManagementHelper.AuthenticationService(s =>
            {
                editedBy = s.GetName(authenticationToken);
            });

            string time;
            ProjectDef project;

            // Local server time, formatted by the current culture.
            time = DateTime.Now.ToString();
            // Looked up under newName because UpdateProject may have renamed the project.
            project = ServerMain.Instance.Engine.Projects[newName];
            // The variables are set before SendNotifications so they hold this edit's values when
            // the notification is sent.
            project.NotificationVariables.SetValue(NotificationVariable.EditedBy, editedBy);
            project.NotificationVariables.SetValue(NotificationVariable.TimeOfEdit, time);

            ServerMain.Instance.Engine.Notifications.SendNotifications(project, NotificationType.BuildEdit);

            project.GetLogger().Information("Change", "Project has been updated by {0} at {1}.", editedBy, time);
        }

        public void DeleteProject(string authenticationToken, string name)
        {
            CheckPermissionProject(authenticationToken, name, Permission.DeleteProjects);

            // The ID is read while the project still exists, since it is needed after deletion for
            // the users service.
            string projectId = GetProject(authenticationToken, name).ProjectID;

            ServerMain.Instance.Engine.Projects.DeleteProject(name);

            ManagementHelper.UsersService(s =>
            {
                // The deleted project's ID goes to the users service both inside the
                // ClientAuthentication and as the argument.
                s.NotifyDeletedProject(new ClientAuthentication(authenticationToken, projectId), projectId);
            });
            // Saved after both the project removal and the users service call.
            ServerMain.Instance.Engine.SaveConfigToDisk(true);
        }

        public void CloneProject(string authenticationToken, string name, string newProjectName, ProjectCloneOptions cloneOptions)
        {
            // Only the token and names are required up front; the permissions checked depend on
            // which parts are cloned.
            if (String.IsNullOrEmpty(authenticationToken)) throw new ArgumentNullException("authenticationToken");
            if (String.IsNullOrEmpty(name)) throw new ArgumentNullException("name");
            if (String.IsNullOrEmpty(newProjectName)) throw new ArgumentNullException("newProjectName");

            // Each flag set in cloneOptions adds its permission. Example: CloneVariables |
            // CloneTriggers checks DefineVariable and CreateTriggers; CloneNotifications and
            // CloneConditions would add CreateProjectsNotifications and CreateConditions.
            List<Permission> permissions = new List<Permission>();
            if ((cloneOptions & ProjectCloneOptions.CloneNotifications) == ProjectCloneOptions.CloneNotifications)
            {
                permissions.Add(Permission.CreateProjectsNotifications);
            }
            if ((cloneOptions & ProjectCloneOptions.CloneVariables) == ProjectCloneOptions.CloneVariables)
            {
                permissions.Add(Permission.DefineVariable);
            }
            if ((cloneOptions & ProjectCloneOptions.CloneTriggers) == ProjectCloneOptions.CloneTriggers)
            {
                permissions.Add(Permission.CreateTriggers);
            }
            if ((cloneOptions & ProjectCloneOptions.CloneConditions) == ProjectCloneOptions.CloneConditions)
            {
                permissions.Add(Permission.CreateConditions);
            }

            // Checked at server level, not against the source project.
            CheckPermission(authenticationToken, permissions.ToArray());

            ServerMain.Instance.Engine.Projects.Clone(name, newProjectName, cloneOptions);

            ServerMain.Instance.Engine.SaveConfigToDisk(true);
        }

        /// <summary>
        /// Starts the project with its own VariablesToSet, either through the build queue or
        /// directly through the project runner, then waits briefly for it to report that it is
        /// running.
        /// </summary>
        public void StartProject(string authenticationToken, string name, bool queue)
        {
            CheckPermissionProject(authenticationToken, name, Permission.StartProjects);

            User user = null;
            ManagementHelper.AuthenticationService(s =>
            {
                user = s.GetUser(authenticationToken);
            });

            ProjectDef project = ServerMain.Instance.Engine.Projects[name];
            if (project != null)
            {
                // The start information carries the requesting user as well as a copy of the
                // project's variables taken here.
                var projectStartInformation = ProjectStartInformation.Create(project,user, project.VariablesToSet.ToArray());
                // A queued build is started later by the queue; a direct run also logs who forced
                // it.
                if (queue)
                {
                    ServerMain.Instance.Engine.Queue.Enqueue(projectStartInformation);
                }
                else
                {
                    ServerMain.Instance.Engine.ProjectRunner.RunProject(projectStartInformation);
                    project.GetLogger().Information("Execution", "Project was force started by '{0}'.", user.FullName);
                }

                //wait a reasonable amount of time for project to start
                int iTimesChecked = 0;
                // Polls up to 15 times at 100 ms, so the call returns after about 1.5 seconds at
                // most even if IsRunning never becomes true; no error is raised in that case.
                while (!project.IsRunning && iTimesChecked < 15)
                {
                    System.Threading.Thread.Sleep(100);
                    iTimesChecked++;
                }
            }
            else
            {
                throw new ProjectNotFoundException(name);
            }
        }

        /// <summary>
        /// Starts the project with caller-supplied variables. Unlike the other overload, it returns
        /// without waiting for IsRunning.
        /// </summary>
        public void StartProject(string authenticationToken, string name, bool queue, VariableDef[] variables, bool undefineExisting)
        {
            CheckPermissionProject(authenticationToken, name, Permission.StartProjects);

            User user = null;
            ManagementHelper.AuthenticationService(s =>
            {
                user = s.GetUser(authenticationToken);
            });

            ProjectDef project = ServerMain.Instance.Engine.Projects[name];
            if (project != null)
            {
                var buildVariables = variables;
                // Merges caller variables over the project's. Example: project A=1, B=2 and caller
                // B=5, C=7 give A=1, B=5, C=7; with undefineExisting true only B=5, C=7 are used.
                if (!undefineExisting)
                {
                    VariableCollection allVariables = new VariableCollection();
                    foreach (VariableDef variable in project.VariablesToSet)
                    {
                        // ShallowClone keeps the value override below from writing into the
                        // project's stored VariablesToSet.
                        allVariables.Add(variable.ShallowClone());
                    }
                    foreach (VariableDef variable in variables)
                    {
                        if (allVariables.Contains(variable.Name))
                        {
                            allVariables[variable.Name].Value = variable.Value;
                        }
                        else
                        {
                            // New caller variables are added as the caller's own instances, not
                            // clones.
                            allVariables.Add(variable);
                        }
                    }
                    buildVariables = allVariables.ToArray();
                }

                var projectStartInformation = ProjectStartInformation.Create(project,user,buildVariables);
                if (queue)
                {
                    ServerMain.Instance.Engine.Queue.Enqueue(projectStartInformation);
                }
                else
                {
                    ServerMain.Instance.Engine.ProjectRunner.RunProject(projectStartInformation);
                    project.GetLogger().Information("Execution", "Project was force started by '{0}'.", user.FullName);
                }
            }
            else
            {
                throw new ProjectNotFoundException(name);
            }
        }

        public void StopProject(string authenticationToken, string name)
        {
            CheckPermissionProject(authenticationToken, name, Permission.StopProjects);

            ProjectDef project = ServerMain.Instance.Engine.Projects[name];
            if (project == null)
            {
                throw new ProjectNotFoundException(name);
            }
            // StoppedBy is recorded after Stop returns, once the user name has been looked up.
            project.Stop();

            string userName = string.Empty;
            ManagementHelper.AuthenticationService(s =>
            {
                userName = s.GetName(authenticationToken);
            });

            project.NotificationVariables.SetValue(NotificationVariable.StoppedBy, userName);
        }

        internal static ProjectStatsDef GetProjectStats(ProjectDef project)
        {
            // Returns null while the engine has not been created yet.
            if (ServerMain.Instance.Engine == null)
            {
                return null;
            }
            using (LogSessionWrapper session = ServerMain.Instance.Engine.Log.GetSession(project.ProjectLogFilename))
            {
                ProjectStatsDef stats = session.Session.GetProjectStatistics(project.ProjectID);
                // An empty statistics object is turned into null, so callers test for null only.
                return stats.IsEmpty ? null : stats;
            }
        }

        #endregion

        #region Permission Functions

        /// <summary>
        /// Checks that a particular authorisation id has some specifed permissions,
        /// throwing an exception if not.
        /// </summary>
        /// <param name="authenticationToken"></param>
        /// <param name="permissions"></param>
        private static void CheckPermission(string authenticationToken, params Permission[] permissions)
        {
            // The ClientAuthentication carries no project ID, so permissions are evaluated at
            // server level. hasPermissions starts false, so anything short of the callback setting
            // it true ends in UserNotAuthorizedException.
            ClientAuthentication auth = new ClientAuthentication(authenticationToken);

            bool hasPermissions = false;
            ManagementHelper.AuthorizationService(s =>
            {
                hasPermissions = s.HasPermissions(auth, permissions);
            });
            if (!hasPermissions)
            {
                throw new UserNotAuthorizedException();
            }
        }

        /// <summary>
        /// Checks that a particular authorisation id has some specifed permissions
        /// for a project, throwing an exception if not.
        /// </summary>
        /// <param name="authenticationToken"></param>
        /// <param name="projectName"></param>
        /// <param name="permissions"></param>
        private void CheckPermissionProject(string authenticationToken, string projectName, params Permission[] permissions)
        {
            // GetProject runs first, so an unknown project throws ProjectNotFoundException and a
            // hidden one ProjectNotAccessibleException before authentication is tested. A public
            // project passes this step for an anonymous caller, who is then stopped by the
            // authentication test below.
            string projectId = GetProject(authenticationToken, projectName).ProjectID;
            ClientAuthentication auth = new ClientAuthentication(authenticationToken, projectId);

            bool isAuthenticated = false;
            ManagementHelper.AuthenticationService(s =>
            {
                isAuthenticated = s.IsAuthenticated(authenticationToken);
            });
            // Unauthenticated callers get UserNotAuthenticatedException, distinct from the
            // UserNotAuthorizedException raised when permissions are missing.
            if (!isAuthenticated)
            {
                throw new UserNotAuthenticatedException();
            }

            bool isAuthorized = false;
            // The project ID in auth lets the authorization service apply permissions for this
            // project.
            ManagementHelper.AuthorizationService(s =>
            {
                isAuthorized = s.HasPermissions(auth, permissions);
            });
            if (!isAuthorized)
            {
                throw new UserNotAuthorizedException();
            }
        }

        #endregion

        #region Project Variable Functions

        public void DeleteProjectVariable(string authenticationToken, string projectName, string variableName)
        {
            CheckPermissionProject(authenticationToken, projectName, Permission.UndefineVariable);

            if (!ServerMain.Instance.Engine.Projects.Contains(projectName))
            {
                throw new ProjectNotFoundException(projectName);
            }
            // Removes by name from VariablesToSet, the list StartProject passes to new builds,
            // then saves.
            ServerMain.Instance.Engine.Projects[projectName].VariablesToSet.Remove(variableName);

            ServerMain.Instance.Engine.SaveConfigToDisk(true);
        }

        public void AddProjectVariable(string authenticationToken, string projectName, VariableDef variable)
        {
            CheckPermissionProject(authenticationToken, projectName, Permission.DefineVariable);

            if (!ServerMain.Instance.Engine.Projects.Contains(projectName))
            {
                throw new ProjectNotFoundException(projectName);
            }
            // Adds the client's instance directly to the project's VariablesToSet.
            ServerMain.Instance.Engine.Projects[projectName].VariablesToSet.Add(variable);

            ServerMain.Instance.Engine.SaveConfigToDisk(true);
        }

        public void UpdateProjectVariable(string authenticationToken, string projectName, VariableDef variable)
        {
            // Checks ModifyDefinedVariables and DefineVariable on the project.
            CheckPermissionProject(authenticationToken, projectName, Permission.ModifyDefinedVariables, Permission.DefineVariable);

            if (!ServerMain.Instance.Engine.Projects.Contains(projectName))
            {
                throw new ProjectNotFoundException(projectName);
            }
            if (!ServerMain.Instance.Engine.Projects[projectName].VariablesToSet.Contains(variable.Name))
            {
                // An unknown variable name throws ApplicationException whose message is the
                // project name.
                throw new System.ApplicationException(projectName);
            }
            // The existing entry is updated in place from the supplied definition, so other
            // references to it see the change.
            ServerMain.Instance.Engine.Projects[projectName].VariablesToSet[variable.Name].Update(variable);

            ServerMain.Instance.Engine.SaveConfigToDisk(true);
        }

        /// <summary>
        /// Lists the variables declared in the project's file. A load failure is logged and turns
        /// into a null result instead of an exception, so callers must handle null.
        /// </summary>
        public VariableInformation[] GetProjectVariables(string projectName, bool includeMacro)
        {
            ProjectDef project = ServerMain.Instance.Engine.Projects[projectName];

            ProjectFileDef fileDef = ServerMain.Instance.Engine.FileManager.ProjectFiles[project.ProjectFile];
            // The project file is loaded on first use; each failure kind is logged with its own
            // message.
            if (!fileDef.IsLoaded)
            {
                try
                {
                    fileDef.Load();
                }
                catch (FileNotFoundException ex)
                {
                    ApplicationLogging.Instance.Add("Build Service", string.Format("Could not load project file '{0}' as it could not be found. {1}", fileDef.FileName, ex.Message), EntryType.Error);
                    return null;
                }
                catch (UnauthorizedAccessException ex)
                {
                    ApplicationLogging.Instance.Add("Build Service", string.Format("Could not load project file '{0}' as access was denied. {1}", fileDef.FileName, ex.Message), EntryType.Error);
                    return null;
                }
                catch (System.Exception ex)
                {
                    ApplicationLogging.Instance.Add("Build Service", string.Format("Error loading project file: {0}", ex.Message), EntryType.Error);
                    return null;
                }
            }

            // With includeMacro false, entries with IsMacro set are left out.
            if (!includeMacro)
            {
                return fileDef.Variables.FindAll(delegate(VariableInformation info) { return !info.IsMacro; }).ToArray();
            }

            return fileDef.Variables.ToArray();
        }

        #endregion

        #region File Functions

        /// <summary>
        /// Returns the engine's file collection after trying to load every file not yet loaded.
        /// </summary>
        public ProjectFileCollection GetProjectFilesCollection(bool includeDependentProjects)
        {
            ProjectFileCollection revCollection = ServerMain.Instance.Engine.FileManager.ProjectFiles;
            foreach (ProjectFileDef curFile in revCollection)
            {
                // A failed load is logged and the loop moves on, so one missing or locked file
                // does not stop the others being loaded.
                if (!curFile.IsLoaded)
                {
                    try
                    {
                        curFile.Load();
                    }
                    catch (FileNotFoundException ex)
                    {
                        ApplicationLogging.Instance.Add("Build Service", string.Format("Could not load project file '{0}' as it could not be found. {1}", curFile.FileName, ex.Message), EntryType.Error);
                    }
                    catch (UnauthorizedAccessException ex)
                    {
                        ApplicationLogging.Instance.Add("Build Service", string.Format("Could not load project file '{0}' as access was denied. {1}", curFile.FileName, ex.Message), EntryType.Error);
                    }
                    catch (System.Exception ex)
                    {
                        ApplicationLogging.Instance.Add("Build Service", string.Format("Error loading project file: {0}", ex.Message), EntryType.Error);
                    }
                }
                // DependentProjects is written onto the engine's own file objects, so the value
                // stays set on them after this call.
                if (includeDependentProjects)
                {
                    curFile.DependentProjects = ServerMain.Instance.Engine.Projects.GetDependentProjects(curFile.FileName);
                }
            }
            return revCollection;
        }

        public void AddProjectFile(string authenticationToken, string FileName, byte[] bytData)
        {
            CheckPermission(authenticationToken, Permission.UploadProjectFiles);

            // Normalised first so the existence test and the update use the name the file manager
            // stores the file under.
            FileName = ServerMain.Instance.Engine.FileManager.GetRealProjectFileName(FileName);

            if (ServerMain.Instance.Engine.FileManager.ProjectFiles.Contains(FileName))
            {
                // Replacing a file is refused while any project built from it is running; a new
                // file has no dependants and is added directly.
                ProjectDef[] dependentProjects = ServerMain.Instance.Engine.Projects.GetDependentProjectObjects(FileName);
                foreach (ProjectDef project in dependentProjects)
                {
                    if (project.IsRunning)
                    {
                        throw new ApplicationException(string.Format("Cannot replace project file as the dependent project '{0}' is running", project.Name));
                    }
                }
                ProjectFileManager.UpdateProjectFile(FileName, bytData);
            }
            else
            {
                ServerMain.Instance.Engine.FileManager.AddUploadedFile(FileName, bytData);
            }

            ServerMain.Instance.Engine.SaveConfigToDisk(true);
        }

        /// <summary>
        /// Registers an existing path with the file manager without uploading any content.
        /// </summary>
        public void AddProjectFile(string authenticationToken, string projectFilePath)
        {
            CheckPermission(authenticationToken, Permission.UploadProjectFiles);

            ServerMain.Instance.Engine.FileManager.AddFileName(projectFilePath);

            ServerMain.Instance.Engine.SaveConfigToDisk(true);
        }

        public byte[] GetProjectFile(string authenticationToken, string Filename)
        {
            CheckPermission(authenticationToken, Permission.DownloadProjectFiles);

            // Requires the server-wide DownloadProjectFiles permission; the bytes come from
            // ProjectFileManager's static reader.
            return ProjectFileManager.GetProjectFile(Filename);
        }

        public void DeleteProjectFile(string authenticationToken, string FileName)
        {
            CheckPermission(authenticationToken, Permission.DeleteProjectFiles);

            ProjectFileCollection files = ServerMain.Instance.Engine.FileManager.ProjectFiles;
            string[] projectNames = ServerMain.Instance.Engine.Projects.GetDependentProjects(FileName);
            // A file still used by any project cannot be deleted.
            if (projectNames != null && projectNames.Length > 0)
            {
                string projectsAsString = string.Empty;
                // Joins names with ", ". Example: ["Alpha", "Beta"] becomes "Alpha, Beta"; the
                // first name gets no leading separator.
                for (int i = 0; i < projectNames.Length; i++)
                {
                    projectsAsString += string.Format("{0}{1}", (i == 0 ? string.Empty : ", "), projectNames[i]);
                }
                throw new ProjectFileException("Cannot delete a project file if it is being used by a project.  This file is used by the following projects: " + projectsAsString);
            }
            ServerMain.Instance.Engine.FileManager.DeleteProjectFile(FileName);

            ServerMain.Instance.Engine.SaveConfigToDisk(true);
        }
        #endregion

        #region Build Log Functions

        /// <summary>
        /// Name-only lookup with no visibility check, used by the log readers below; an unknown
        /// name throws ProjectNotFoundException.
        /// </summary>
        private static ProjectDef GetProject(string projectName)
        {
            ProjectDef project;
            if (!ServerMain.Instance.Engine.Projects.TryGetProjectByName(projectName, out project))
            {
                throw new ProjectNotFoundException(projectName);
            }
            return project;
        }

        /// <summary>
        /// Returns one page of history from the project's log file; start and pageSize are passed
        /// through unchanged.
        /// </summary>
        public Subset<BuildHistoryDef> GetBuildHistory(string projectName, bool includeDeleted, int start, int pageSize)
        {
            ProjectDef project = GetProject(projectName);

            using (LogSessionWrapper session = ServerMain.Instance.Engine.Log.GetSession(project.ProjectLogFilename))
            {
                return session.Session.GetBuildHistory(project.ProjectID, includeDeleted, start, pageSize);
            }
        }

        /// <summary>
        /// Date-range form of the history query; fromDate and toDate go straight to the log
        /// session.
        /// </summary>
        public BuildHistoryDef[] GetBuildHistory(string projectName, DateTime fromDate, DateTime toDate)
        {
            ProjectDef project = GetProject(projectName);
            using (LogSessionWrapper session = ServerMain.Instance.Engine.Log.GetSession(project.ProjectLogFilename))
            {
                return session.Session.GetBuildHistory(project.ProjectID, fromDate, toDate);
            }
        }

        public BuildHistoryDef GetBuildHistoryItem(string projectName, string BuildID)
        {
            ProjectDef project = GetProject(projectName);

            using (LogSessionWrapper session = ServerMain.Instance.Engine.Log.GetSession(project.ProjectLogFilename))
            {
                return session.Session.GetBuildHistoryItem(project.ProjectID, BuildID);
            }
        }

        public void DeleteBuildLog(string authenticationToken, string projectName, string buildID)
        {
            // The history permission is checked against the project before the delete, which is
            // keyed by buildID within the project's log file.
            CheckPermissionProject(authenticationToken, projectName, Permission.DeleteProjectHistory);
            ProjectDef project = GetProject(projectName);

            using (LogSessionWrapper session = ServerMain.Instance.Engine.Log.GetSession(project.ProjectLogFilename))
            {
                session.Session.DeleteBuildItem(buildID);
            }
        }

        /// <summary>
        /// Row lookups take build and row IDs; the project name only selects which log file to
        /// open.
        /// </summary>
        public BuildLogRowDef GetBuildLogRow(string projectName, string buildId, string rowId)
        {
            ProjectDef project = GetProject(projectName);

            using (LogSessionWrapper session = ServerMain.Instance.Engine.Log.GetSession(project.ProjectLogFilename))
            {
                return session.Session.GetBuildLogRow(buildId, rowId);
            }
        }

        public BuildLogRowDef[] GetBuildLogRows(string projectName, string BuildID, string ParentID, bool GetKids)
        {
            ProjectDef project = GetProject(projectName);

            using (LogSessionWrapper session = ServerMain.Instance.Engine.Log.GetSession(project.ProjectLogFilename))
            {
                // Returns the rows under ParentID for the build.
                return session.Session.GetBuildLogRows(BuildID, ParentID);
            }
        }

        public BuildLogRowDef[] GetBuildLogErrorRows(string projectName, string buildId)
        {
            ProjectDef project = GetProject(projectName);

            using (LogSessionWrapper session = ServerMain.Instance.Engine.Log.GetSession(project.ProjectLogFilename))
            {
                return session.Session.GetBuildLogErrorRows(buildId);
            }
        }

        /// <summary>
        /// Keyed by project ID instead of a build ID, since it reads the rows of the build
        /// currently running.
        /// </summary>
        public BuildLogRowDef[] GetBuildLogRunningRows(string projectName)
        {
            ProjectDef project = GetProject(projectName);

            using (LogSessionWrapper session = ServerMain.Instance.Engine.Log.GetSession(project.ProjectLogFilename))
            {
                return session.Session.GetBuildLogRunningRows(project.ProjectID);
            }
        }

        public MetricCategories GetMetricCategories(string projectName)
        {
            ProjectDef project = GetProject(projectName);

            using (LogSessionWrapper session = ServerMain.Instance.Engine.Log.GetSession(project.ProjectLogFilename))
            {
                return session.Session.GetMetricCategories(project.ProjectID);
            }
        }

        public MetricCollection GetMetricData(string projectName, string category, bool includeFailed, DateTime fromDate, DateTime toDate)
        {
            ProjectDef project = GetProject(projectName);

            using (LogSessionWrapper session = ServerMain.Instance.Engine.Log.GetSession(project.ProjectLogFilename))
            {
                return session.Session.GetMetrics(project.ProjectID, category, includeFailed, fromDate, toDate);
            }
        }

        /// <summary>
        /// The session converts the stored value to T; GetProjectCollection makes the same call
        /// with string for the build status.
        /// </summary>
        public T GetSingleMetricValue<T>(string projectName, string buildID, string category, string name)
        {
            ProjectDef project = GetProject(projectName);

            using (LogSessionWrapper session = ServerMain.Instance.Engine.Log.GetSession(project.ProjectLogFilename))
            {
                return session.Session.GetSingleMetricValue<T>(project.ProjectID, buildID, category, name);
            }
        }

        /// <summary>
        /// names is a params array, so callers can list metric names directly.
        /// </summary>
        public MetricValue[] GetMetricValues(string projectName, string buildID, string category, params string[] names)
        {
            ProjectDef project = GetProject(projectName);

            using (LogSessionWrapper session = ServerMain.Instance.Engine.Log.GetSession(project.ProjectLogFilename))
            {
                return session.Session.GetMetricValues(project.ProjectID, buildID, category, names);
            }
        }

        public BuildLogRowDef[] GetBuildLogIgnoredErrorRows(string projectName, string buildId)
        {
            ProjectDef project = ServerMain.Instance.Engine.Projects[projectName];
            // These two lookups use the indexer plus a null test instead of GetProject(string),
            // throwing ProjectNotFoundException when the indexer yields null.
            if (project == null)
            {
                throw new ProjectNotFoundException(projectName);
            }
            using (LogSessionWrapper session = ServerMain.Instance.Engine.Log.GetSession(project.ProjectLogFilename))
            {
                return session.Session.GetBuildLogIgnoredErrorRows(buildId);
            }
        }

        public BuildLogRowDef[] GetBuildLogRowsFromKeyword(string projectName, string buildId, string keyword)
        {
            ProjectDef project = ServerMain.Instance.Engine.Projects[projectName];
            if (project == null)
            {
                throw new ProjectNotFoundException(projectName);
            }
            using (LogSessionWrapper session = ServerMain.Instance.Engine.Log.GetSession(project.ProjectLogFilename))
            {
                return session.Session.GetBuildLogRowsFromKeyword(buildId, keyword);
            }
        }

        public string GetEntireBuildLog(string ProjectName, string BuildID)
        {
            // Contains is checked before the indexer; the whole log of the build is then returned
            // as one string.
            if (!ServerMain.Instance.Engine.Projects.Contains(ProjectName))
            {
                throw new ProjectNotFoundException(ProjectName);
            }

            ProjectDef project = ServerMain.Instance.Engine.Projects[ProjectName];
            using (LogSessionWrapper sessionWrapper = ServerMain.Instance.Engine.Log.GetSession(project.ProjectLogFilename))
            {
                return sessionWrapper.Session.GetEntireBuildLog(project.ProjectID, BuildID);
            }
        }

        #endregion

        #region Server Options Functions

        public ServerOptions GetServerOptions()
        {
            // Returns the engine's options object, the same one UpdateServerOptions modifies and
            // saves.
            return ServerMain.Instance.Engine.Options;
        }

        public void UpdateServerOptions(string authenticationToken, MailSettings MailSettingsObj, AppearanceSettings AppearanceSettingsObj, GlobalProjectSettings projectSettingsObj, GlobalSettings globalSettingsObj)
        {
            // Each section is checked separately at server level against its own permission. A
            // null section, or one the caller lacks permission for, is skipped silently while the
            // others are still applied.
            Func<Permission, bool> hasPermission = p =>
            {
                bool authorized = false;
                ManagementHelper.AuthorizationService(s =>
                {
                    authorized = s.HasPermission(new ClientAuthentication(authenticationToken), p);
                });
                return authorized;
            };

            if (MailSettingsObj != null && hasPermission(Permission.ConfigureSMTP))
            {
                ServerMain.Instance.Engine.Options.Mail.Update(MailSettingsObj);
            }
            if (AppearanceSettingsObj != null && hasPermission(Permission.ConfigureAppearance))
            {
                ServerMain.Instance.Engine.Options.Appearance.Update(AppearanceSettingsObj);
            }
            if (projectSettingsObj != null && hasPermission(Permission.ConfigureGlobalProjectSettings))
            {
                ServerMain.Instance.Engine.Options.Project.Update(projectSettingsObj);
            }
            // The global settings section is gated by ViewOrClearApplicationLog.
            if (globalSettingsObj != null && hasPermission(Permission.ViewOrClearApplicationLog))
            {
                ServerMain.Instance.Engine.Options.Global.Update(globalSettingsObj);
            }

            // Options are saved even when no section was applied; a save failure becomes an
            // ApplicationException carrying only the original message.
            try
            {
                ServerOptions.SaveOptions(ServerMain.Instance.Engine.Options);
            }
            catch (Exception ex)
            {
                throw new ApplicationException("Could not save server configuration: " + ex.Message);
            }
        }

        #endregion

        #region Notification Functions

        public void UpdateGlobalTemplate(string authenticationToken, string TemplateName, string messageSubject, string messageBody)
        {
            bool hasPermission = false;
            ManagementHelper.AuthorizationService(s =>
            {
                hasPermission = s.HasPermission(new ClientAuthentication(authenticationToken), Permission.ConfigureGlobalNotificationTemplates);
            });
            // Without ConfigureGlobalNotificationTemplates the method returns without error and
            // changes nothing.
            if (hasPermission)
            {
                // TemplateName must match a NotificationType member name exactly, or Enum.Parse
                // throws ArgumentException. The template is edited in place, then the options are
                // saved.
                MailTemplate tem = ServerMain.Instance.Engine.Options.Notification.GetTemplate((NotificationType)Enum.Parse(typeof(NotificationType), TemplateName));
                tem.MessageBody = messageBody;
                tem.MessageSubject = messageSubject;
                try
                {
                    ServerOptions.SaveOptions(ServerMain.Instance.Engine.Options);
                }
                catch (Exception ex)
                {
                    throw new ApplicationException("Could not update template: " + ex.Message);
                }
            }
        }

        public void AddProjectNotification(string authenticationToken, string ProjectName, string LoginID, NotificationType Type)
        {
            CheckPermissionProject(authenticationToken, ProjectName, Permission.CreateProjectsNotifications);

            //get the project, add a new recipient
            ProjectDef project = ServerMain.Instance.Engine.Projects[ProjectName];
            // "*" expands to every user returned by the users service, applying the same
            // add-or-merge rule to each.
            if (string.Equals(LoginID, "*"))
            {
                //if we have a wildcard as the username, then add every user as a recipient
                IEnumerable<User> users = null;
                ManagementHelper.UsersService(s =>
                {
                    users = s.GetUsers(new ClientAuthentication(authenticationToken));
                });
                foreach (User curUser in users)
                {
                    if (project.Notifications.Recipients.Contains(curUser.Username))
                    {
                        // Existing types are kept and the new one is OR-ed in: a recipient with
                        // BuildEdit added for ResponsibleForBuild ends with both.
                        project.Notifications.Recipients[curUser.Username].Type |= Type;
                    }
                    else
                    {
                        project.Notifications.Recipients.Add(new NotificationRecipient(curUser.Username, Type));
                    }
                }
            }
            else
            {
                if (project.Notifications.Recipients.Contains(LoginID))
                {
                    //update the type
                    project.Notifications.Recipients[LoginID].Type |= Type;
                }
                else
                {
                    project.Notifications.Recipients.Add(new NotificationRecipient(LoginID, Type));
                }
            }

            ServerMain.Instance.Engine.SaveConfigToDisk(true);
        }

        public void UpdateProjectNotification(string authenticationToken, string ProjectName, string LoginID, NotificationType Type)
        {
            CheckPermissionProject(authenticationToken, ProjectName, Permission.ModifyProjectNotifications);

            ProjectDef project = ServerMain.Instance.Engine.Projects[ProjectName];
            // Unlike AddProjectNotification, this replaces the recipient's types instead of
            // merging them.
            NotificationRecipient recipient = project.Notifications.Recipients[LoginID];
            recipient.Type = Type;
            ServerMain.Instance.Engine.SaveConfigToDisk(true);
        }

        public void DeleteProjectNotification(string authenticationToken, string ProjectName, string LoginID)
        {
            CheckPermissionProject(authenticationToken, ProjectName, Permission.DeleteProjectNotifications);

            ProjectDef project = ServerMain.Instance.Engine.Projects[ProjectName];
            // Removes the recipient by login ID, then saves.
            project.Notifications.Recipients.Remove(LoginID);

            ServerMain.Instance.Engine.SaveConfigToDisk(true);
        }

        public void UpdateProjectNotificationTemplate(string authenticationToken, string ProjectName, string TemplateName, string MessageSubject, string MessageBody)
        {
            CheckPermissionProject(authenticationToken, ProjectName, Permission.ModifyProjectNotificationTemplates);

            if (!ServerMain.Instance.Engine.Projects.Contains(ProjectName))
            {
                throw new ProjectNotFoundException(ProjectName);
            }
            ProjectDef project = ServerMain.Instance.Engine.Projects[ProjectName];
            // Per-project notification settings are created on first use.
            if (project.NotificationSettings == null)
            {
                project.NotificationSettings = new ProjectNotificationSettings();
            }
            // An unknown TemplateName throws from Enum.Parse before anything changes; an existing
            // template for the type is edited in place, otherwise a new one is added.
            MailTemplate currentTemplate = project.NotificationSettings.GetTemplate((NotificationType)Enum.Parse(typeof(NotificationType), TemplateName));
            if (currentTemplate == null)
            {
                project.NotificationSettings.Templates.Add(new MailTemplate(TemplateName, MessageSubject, MessageBody));
            }
            else
            {
                currentTemplate.MessageBody = MessageBody;
                currentTemplate.MessageSubject = MessageSubject;
            }
            ServerMain.Instance.Engine.SaveConfigToDisk(true);
        }

        public void RemoveProjectNotificationTemplate(string authenticationToken, string ProjectName, string TemplateName)
        {
            CheckPermissionProject(authenticationToken, ProjectName, Permission.ModifyProjectNotifications);

            ProjectDef project = ServerMain.Instance.Engine.Projects[ProjectName];
            // TemplateName is passed on as a string, with no NotificationType parse.
            project.NotificationSettings.RemoveTemplate(TemplateName);

            ServerMain.Instance.Engine.SaveConfigToDisk(true);
        }

        public void ResetGlobalNotificationTemplate(string authenticationToken, string templateName)
        {
            bool hasPermission = false;
            ManagementHelper.AuthorizationService(s =>
            {
                hasPermission = s.HasPermission(new ClientAuthentication(authenticationToken), Permission.ConfigureGlobalNotificationTemplates);
            });
            // As in UpdateGlobalTemplate, lacking the permission makes this a silent no-op.
            if (hasPermission)
            {
                ServerMain.Instance.Engine.Options.Notification.ResetTemplate(templateName);
                try
                {
                    ServerOptions.SaveOptions(ServerMain.Instance.Engine.Options);
                }
                catch (Exception ex)
                {
                    throw new ApplicationException("Could not reset template: " + ex.Message);
                }
            }
        }

        #endregion

        #region Trigger Functions

        public TriggerDef GetTriggerForProject(string authenticationToken, string projectName, string triggerID)
        {
            // Checks the trigger permission set CreateTriggers, ModifyTriggers and DeleteTriggers
            // before returning the project's trigger with this ID.
            CheckPermissionProject(authenticationToken, projectName, Permission.CreateTriggers, Permission.ModifyTriggers, Permission.DeleteTriggers);

            ProjectDef project = ServerMain.Instance.Engine.Projects[projectName];
            if (project == null)
            {
                throw new ProjectNotFoundException(projectName);
            }
            return project.GetTrigger(triggerID);
        }

        public string[] GetAvailableTriggers()
        {
            return TriggerRegistry.Instance.GetAvailableNames();
        }

        public void AddTrigger(string authenticationToken, string projectName, TriggerDef newTrigger)
        {
            CheckPermissionProject(authenticationToken, projectName, Permission.CreateTriggers);

            ProjectDef project = ServerMain.Instance.Engine.Projects[projectName];
            if (project == null)
            {
                throw new ProjectNotFoundException(projectName);
            }
            // The trigger is stored and the configuration saved before the project collection is
            // told; TriggerUpdated receives the instance the project now holds, fetched by ID, not
            // newTrigger itself.
            project.AddTrigger(newTrigger);

            ServerMain.Instance.Engine.SaveConfigToDisk(true);

            ServerMain.Instance.Engine.Projects.TriggerUpdated(project.GetTrigger(newTrigger.TriggerID));
        }

        public void UpdateTrigger(string authenticationToken, string projectName, TriggerDef theTrigger, bool resetLastTriggered)
        {
            CheckPermissionProject(authenticationToken, projectName, Permission.CreateTriggers, Permission.ModifyTriggers);

            ProjectDef project = ServerMain.Instance.Engine.Projects[projectName];
            if (project == null)
            {
                throw new ProjectNotFoundException(projectName);
            }
            // resetLastTriggered is passed to the project's update; as in AddTrigger,
            // TriggerUpdated gets the stored trigger after saving.
            project.UpdateTrigger(theTrigger, resetLastTriggered);

            ServerMain.Instance.Engine.SaveConfigToDisk(true);

            ServerMain.Instance.Engine.Projects.TriggerUpdated(project.GetTrigger(theTrigger.TriggerID));
        }

        public void DeleteTrigger(string authenticationToken, string projectName, string triggerId)
        {
            CheckPermissionProject(authenticationToken, projectName, Permission.DeleteTriggers);

            ProjectDef project = ServerMain.Instance.Engine.Projects[projectName];

            // TriggerUpdated is called while the trigger is still in the project, before
            // DeleteTrigger removes it.
            ServerMain.Instance.Engine.Projects.TriggerUpdated(project.GetTrigger(triggerId));

            if (project == null)
            {
                throw new ProjectNotFoundException(projectName);
            }
            project.DeleteTrigger(triggerId);

            ServerMain.Instance.Engine.SaveConfigToDisk(true);
        }

        public BaseRegistry<TriggerDef> GetTriggerRegistry()
        {
            return TriggerRegistry.Instance;
        }
        public TimeSpan GetTriggerRunDuration(string authenticationToken, string projectName, string triggerId)
        {
            // Any trigger that is not a BaseRunProcessTrigger, including a null result, gives
            // TimeSpan.Zero.
            BaseRunProcessTrigger trigger = GetTriggerForProject(authenticationToken, projectName, triggerId) as BaseRunProcessTrigger;
            if (trigger == null)
            {
                return TimeSpan.Zero;
            }
            return trigger.TimeSinceLastStart;
        }
        public void TerminateTrigger(string authenticationToken, string projectName, string triggerId)
        {
            BaseRunProcessTrigger trigger = GetTriggerForProject(authenticationToken, projectName, triggerId) as BaseRunProcessTrigger;
            // Triggers that do not run a process cannot be terminated and raise an exception.
            if (trigger == null)
            {
                throw new System.Exception("Cannot terminate trigger. The trigger is non-terminateable.");
            }
            // Active is cleared before the process is terminated.
            trigger.Active = false;
            trigger.TerminateProcess();
        }

        #endregion

        #region Condition Functions

        /// <summary>
        /// Static, so callers reach it through the class, unlike GetAvailableTriggers.
        /// </summary>
        public static string[] GetAvailableConditions()
        {
            return ConditionRegistry.Instance.GetAvailableNames();
        }

        public ConditionDef GetCondition(string authenticationToken, string projectName, Guid conditionId)
        {
            // Guid-keyed lookup, guarded by the permission set CreateConditions, ModifyConditions
            // and DeleteConditions.
            CheckPermissionProject(authenticationToken, projectName, Permission.CreateConditions, Permission.ModifyConditions, Permission.DeleteConditions);

            ProjectDef project = ServerMain.Instance.Engine.Projects[projectName];
            if (project == null)
            {
                throw new ProjectNotFoundException(projectName);
            }
            return project.GetCondition(conditionId);
        }

        public void AddCondition(string authenticationToken, string projectName, ConditionDef newCondition)
        {
            CheckPermissionProject(authenticationToken, projectName, Permission.CreateConditions);
            if (!ServerMain.Instance.Engine.Projects.Contains(projectName))
            {
                throw new ProjectNotFoundException(projectName);
            }

            ProjectDef project = ServerMain.Instance.Engine.Projects[projectName];
            // Appended to project.Conditions directly; UpdateCondition and DeleteCondition go
            // through ProjectDef methods instead.
            project.Conditions.Add(newCondition);

            ServerMain.Instance.Engine.SaveConfigToDisk(true);
        }

        public void UpdateCondition(string authenticationToken, string projectName, ConditionDef condition)
        {
            CheckPermissionProject(authenticationToken, projectName, Permission.ModifyConditions, Permission.CreateConditions);

            if (!ServerMain.Instance.Engine.Projects.Contains(projectName))
            {
                throw new ProjectNotFoundException(projectName);
            }

            ProjectDef project = ServerMain.Instance.Engine.Projects[projectName];
            project.UpdateCondition(condition);

            ServerMain.Instance.Engine.SaveConfigToDisk(true);
        }

        public void DeleteCondition(string authenticationToken, string projectName, Guid conditionId)
        {
            CheckPermissionProject(authenticationToken, projectName, Permission.DeleteConditions);

            if (!ServerMain.Instance.Engine.Projects.Contains(projectName))
            {
                throw new ProjectNotFoundException(projectName);
            }

            ProjectDef project = ServerMain.Instance.Engine.Projects[projectName];
            project.DeleteCondition(conditionId);

            ServerMain.Instance.Engine.SaveConfigToDisk(true);
        }

        public string GetConditionDescription(string projectName, Guid conditionId)
        {
            ProjectDef project = ServerMain.Instance.Engine.Projects[projectName];
            // Returns an empty string when the project or the condition is not found; the
            // description is generated against the whole project collection.
            if (project != null)
            {
                ConditionDef condition = project.GetCondition(conditionId);
                if (condition != null)
                {
                    return condition.GenerateDescription(project, ServerMain.Instance.Engine.Projects);
                }
            }
            return string.Empty;
        }

        public BaseRegistry<ConditionDef> GetTriggerConditionRegistry()
        {
            return ConditionRegistry.Instance;
        }
        /// <summary>
        /// Evaluates the currently active manual start conditions for a project. If there are any entries in the returned array
        /// then manual starting is disallowed, and the blocking conditions are returned.
        /// </summary>
        /// <param name="projectName"></param>
        /// <returns></returns>
        public ConditionDef[] CheckProjectManualStart(string projectName)
        {
            ProjectDef project = ServerMain.Instance.Engine.Projects[projectName];
            List<ConditionDef> list = new List<ConditionDef>();
            foreach (ConditionDef condition in project.Conditions)
            {
                // A condition blocks manual start when it is Active, scoped TriggersAndUsers and
                // its Test passes, given the project, all projects, null and the queued builds at
                // this moment. Example: two such conditions where only one passes return an array
                // of one.
                if (condition.Active && condition.Scope == ConditionScope.TriggersAndUsers
                    && condition.Test(
                                        project,
                                        ServerMain.Instance.Engine.Projects,
                                        null,
                                        ServerMain.Instance.Engine.Queue.GetQueuedBuilds()
                                     )
                    )
                {
                    list.Add(condition);
                }
            }
            return list.ToArray();
        }

        #endregion

        #region Application Logging Functions

        public string[] GetApplicationLogFileNames()
        {
            // Lists the application log files the rolling reader finds in the application log
            // directory.
            RollingLogReader reader = new RollingLogReader(Constants.Application_Logging_Directory, Constants.Application_Log_FileName_Provider);
            return reader.GetAvailable().ToArray();
        }

        public SolviRia.FinalBuilderServer.Logging.LogEntry[] GetApplicationLogEntries(string fileName, int startEntry, int count)
        {

            RollingLogReader reader = new RollingLogReader(Constants.Application_Logging_Directory, Constants.Application_Log_FileName_Provider);
            // Returns count entries starting at startEntry from the named application log file.
            return reader.GetContents(fileName, 0, startEntry, count).ToArray();
        }

        #endregion

        #region Email Functions

        public void SendEmail(string name, string address, string subject, string message)
        {
            // Hands the message to the engine's mail queue.
            ServerMain.Instance.Engine.MailQueue.Send(name, address, subject, message);
        }

        /// <summary>
        /// Returns true only when a standard user's reminder was handed to the mail queue. An
        /// unknown user gives false with an empty errorMessage, a user on another authentication
        /// method gives false with errorMessage set, and a send failure gives false with no
        /// message.
        /// </summary>
        public bool SendPasswordReminder(string username, out string errorMessage)
        {
            errorMessage = string.Empty;
            bool userExists = false;
            ManagementHelper.UsersService(s =>
            {
                userExists = s.Exists(username);
            });
            if (userExists)
            {
                User user = null;
                ManagementHelper.UsersService(s =>
                {
                    user = s.GetUser(username);
                });

                if (user.Method == AuthenticationMethod.Standard)
                {
                    StandardUser sUser = user as StandardUser;
                    if (sUser != null)
                    {
                        // The password is decrypted with EncryptionHelper and written under the
                        // username, the two lines separated by Environment.NewLine.
                        string emailMessage = string.Format("Username: {0}{2}Password: {1}", sUser.Username, EncryptionHelper.DecryptPlainString(sUser.Password), Environment.NewLine);
                        try
                        {
                            ServerMain.Instance.Engine.MailQueue.Send(sUser.FullName,
                                sUser.Email, "FinalBuilder Server - Password Reminder", emailMessage);
                            return true;
                        }
                        catch
                        {
                            return false;
                        }
                    }
                }
                else
                {
                    errorMessage = "Cannot send password reminders to users who are authenticated using Active Directory (LDAP).";
                }
            }
            return false;
        }

        #endregion

        #region Update Functions

        public UpdateInformation CheckForUpdates()
        {
            // Returns the update information the engine already holds rather than querying anew.
            return ServerMain.Instance.Engine.LatestUpdateInformation;
        }

        public string GetProductVersion()
        {
            return UpdateInformation.AssemblyVersion;
        }

        #endregion

        #region User Functions

        public string[] GetProjectOverrideAllowList(string authenticationToken, string projectName)
        {
            CheckPermissionProject(authenticationToken, projectName, Permission.ModifyProjects);

            // Override lists are read by project ID, resolved from the name after the
            // ModifyProjects check.
            string projectId = GetProject(authenticationToken, projectName).ProjectID;
            return ProjectOverrideHelper.GetProjectOverrideAllowList(authenticationToken, projectId);
        }

        public string[] GetProjectOverrideDenyList(string authenticationToken, string projectName)
        {
            CheckPermissionProject(authenticationToken, projectName, Permission.ModifyProjects);

            string projectId = GetProject(authenticationToken, projectName).ProjectID;

            return ProjectOverrideHelper.GetProjectOverrideDenyList(authenticationToken, projectId);
        }

        public void SetProjectResponsibility(string authenticationToken, string projectName, string username, string comment)
        {
            string currentUsername = string.Empty;
            ManagementHelper.AuthenticationService(s =>
            {
                currentUsername = s.GetUsername(authenticationToken);
            });

            // Naming oneself, compared case-insensitively, checks
            // TakeResponsibilityForFailedProject together with SetUserResponsibleForFailedProject;
            // naming someone else checks only SetUserResponsibleForFailedProject. Example: current
            // user "User1" naming "user1" counts as self.
            Permission[] permissions = string.Equals(currentUsername, username, StringComparison.InvariantCultureIgnoreCase)
                ? new[] { Permission.TakeResponsibilityForFailedProject, Permission.SetUserResponsibleForFailedProject }
                : new[] { Permission.SetUserResponsibleForFailedProject };
            CheckPermissionProject(authenticationToken, projectName, permissions);

            bool userExists = false;
            ManagementHelper.UsersService(s =>
            {
                userExists = s.Exists(username);
            });
            // An unknown username or project leaves responsibility unchanged without an error.
            if (userExists)
            {
                ProjectDef project = ServerMain.Instance.Engine.Projects[projectName];
                if (project != null)
                {
                    project.FailureResponsibility = new ProjectFailureResponsibility(username, comment);

                    User user = null;
                    ManagementHelper.UsersService(s =>
                    {
                        user = s.GetUser(username);
                    });

                    // ResponsibleUser gets the full name, not the username stored in
                    // FailureResponsibility; both variables are set before the ResponsibleForBuild
                    // notification is sent.
                    string userString = user.FullName;
                    project.NotificationVariables.SetValue(NotificationVariable.ResponsibleUser, userString);
                    project.NotificationVariables.SetValue(NotificationVariable.ResponsibleComment, comment);

                    ServerMain.Instance.Engine.Notifications.SendNotifications(project, NotificationType.ResponsibleForBuild);
                }
            }
        }

        public ProjectFailureResponsibility GetCurrentProjectResponsibility(string projectName)
        {
            ProjectDef project = ServerMain.Instance.Engine.Projects[projectName];
            if (project != null)
            {
                // Null when the project is not found or nobody is responsible.
                return project.FailureResponsibility;
            }
            return null;
        }

        public void RemoveCurrentProjectResponsibility(string authenticationToken, string projectName)
        {
            CheckPermissionProject(authenticationToken, projectName, Permission.SetUserResponsibleForFailedProject);

            ProjectDef project = ServerMain.Instance.Engine.Projects[projectName];
            if (project != null)
            {
                // Clears the responsibility; no notification is sent here.
                project.FailureResponsibility = null;
            }
        }
        #endregion

        #region Misc Functions

        public BuildQueueItem[] GetQueuedBuilds(ClientAuthentication authentication)
        {
            // Copies the queued builds into a list so items can be removed without changing the
            // queue.
            var builds = new List<BuildQueueItem>(ServerMain.Instance.Engine.Queue.GetQueuedBuilds());
            //get rid of anything the user cant see
            builds.RemoveAll(delegate(BuildQueueItem currentItem)
            {
                // RemoveAll drops an item when the predicate returns true: when its project ID no
                // longer resolves, or when the project is not public and the token does not
                // authenticate. Authentication is checked once per such item.
                ProjectDef project;
                if (ServerMain.Instance.Engine.Projects.TryGetProject(currentItem.ProjectId, out project))
                {
                    //if itd a public project, its visible
                    if (project.PublicCanView)
                    {
                        return false;
                    }
                    //do we have an autheticated user?
                    bool authenticated = false;
                    ManagementHelper.AuthenticationService(s =>
                    {
                        authenticated = s.IsAuthenticated(authentication.AuthenticationToken);
                    });
                    if (authenticated)
                    {
                        return false;
                    }
                }
                return true;
            });
            return builds.ToArray();
        }

        /// <summary>
        /// Get a project by its ID.
        /// </summary>
        /// <param name="id">The ID of the project to retrieve</param>
        /// <returns>The project with the specified id</returns>
        public ProjectDef GetProjectById(string authenticationToken, string id)
        {
            ProjectDef project;
            if (ServerMain.Instance.Engine.Projects.TryGetProject(id, out project))
            {
                // A non-public project requires only that the token authenticates.
                if (!project.PublicCanView)
                {
                    bool isAuthenticated = false;
                    ManagementHelper.AuthenticationService(s =>
                    {
                        isAuthenticated = s.IsAuthenticated(authenticationToken);
                    });
                    if (!isAuthenticated)
                    {
                        throw new ProjectNotAccessibleException();
                    }
                }
                return project;
            }
            // The message is the ID prefixed with "ID ", so it reads differently from name
            // lookups.
            throw new ProjectNotFoundException("ID " + id);
        }

        #endregion

        #region Project Suspension Functions

        /// <summary>
        /// True only if there is at least one project and each has a Suspension. Example: no
        /// projects gives false; three projects with one unsuspended gives false on reaching it.
        /// </summary>
        public bool AllProjectsSuspended()
        {
            bool atLeastOneProject = false;
            foreach (ProjectDef project in ServerMain.Instance.Engine.Projects)
            {
                if (project.Suspension == null)
                {
                    return false;
                }
                atLeastOneProject = true;
            }
            return atLeastOneProject;
        }

        public void SuspendProject(string authenticationToken, string projectName, TimeSpan suspendFor, string reason)
        {
            CheckPermissionProject(authenticationToken, projectName, Permission.SuspendProjects);

            string currentUser = string.Empty;
            ManagementHelper.AuthenticationService(s =>
            {
                currentUser = s.GetUsername(authenticationToken);
            });

            if (!ServerMain.Instance.Engine.Projects.Contains(projectName))
            {
                throw new ProjectNotFoundException(projectName);
            }
            ProjectDef project = ServerMain.Instance.Engine.Projects[projectName];
            // Records the caller's username, the reason and the duration, replacing any existing
            // suspension.
            project.Suspension = new ProjectSuspensionDef(currentUser, reason, suspendFor);
            ServerMain.Instance.Engine.SaveConfigToDisk(true);
        }

        /// <summary>
        /// Authenticates once, then checks SuspendProjects per project; projects the caller may not
        /// suspend are skipped without error, and the configuration is saved once after the loop.
        /// </summary>
        public void SuspendAllProjects(string authenticationToken, TimeSpan suspendFor, string reason)
        {
            bool isAuthenticated = false;

            ManagementHelper.AuthenticationService(s =>
            {
                isAuthenticated = s.IsAuthenticated(authenticationToken);
            });

            if (!isAuthenticated)
            {
                throw new UserNotAuthenticatedException();
            }

            string currentUser = string.Empty;
            ManagementHelper.AuthenticationService(s =>
            {
                currentUser = s.GetUsername(authenticationToken);
            });

            foreach (ProjectDef project in ServerMain.Instance.Engine.Projects)
            {
                ClientAuthentication auth = new ClientAuthentication(authenticationToken, project.ProjectID);

                bool isAuthorized = false;
                ManagementHelper.AuthorizationService(s =>
                {
                    isAuthorized = s.HasPermission(auth, Permission.SuspendProjects);
                });

                if (isAuthorized)
                {
                    project.Suspension = new ProjectSuspensionDef(currentUser, reason, suspendFor);
                }
            }
            ServerMain.Instance.Engine.SaveConfigToDisk(true);
        }

        /// <summary>
        /// Mirrors SuspendAllProjects, checking ResumeSuspendedProjects per project and clearing
        /// Suspension where allowed.
        /// </summary>
        public void ResumeAllSuspendedProjects(string authenticationToken)
        {
            bool isAuthenticated = false;
            ManagementHelper.AuthenticationService(s =>
            {
                isAuthenticated = s.IsAuthenticated(authenticationToken);
            });

            if (!isAuthenticated)
            {
                throw new UserNotAuthenticatedException();
            }

            string currentUser = string.Empty;
            ManagementHelper.AuthenticationService(s =>
            {
                currentUser = s.GetUsername(authenticationToken);
            });

            foreach (ProjectDef project in ServerMain.Instance.Engine.Projects)
            {
                ClientAuthentication auth = new ClientAuthentication(authenticationToken, project.ProjectID);

                bool isAuthorized = false;
                ManagementHelper.AuthorizationService(s =>
                {
                    isAuthorized = s.HasPermission(auth, Permission.ResumeSuspendedProjects);
                });

                if (isAuthorized)
                {
                    project.Suspension = null;
                }
            }
            ServerMain.Instance.Engine.SaveConfigToDisk(true);
        }

        public void ResumeProject(string authenticationToken, string projectName)
        {
            CheckPermissionProject(authenticationToken, projectName, Permission.ResumeSuspendedProjects);

            if (!ServerMain.Instance.Engine.Projects.Contains(projectName))
            {
                throw new ProjectNotFoundException(projectName);
            }
            ProjectDef project = ServerMain.Instance.Engine.Projects[projectName];
            // A null Suspension is the unsuspended state that AllProjectsSuspended tests for.
            project.Suspension = null;
            ServerMain.Instance.Engine.SaveConfigToDisk(true);
        }


        #endregion

        #region Concurrency Functions

        public bool IsConcurrentLimitReached(out int concurrentLimit)
        {
            // concurrentLimit is set to the configured value on every path. A limit of zero or
            // less means no limit and returns false.
            concurrentLimit = ServerMain.Instance.Engine.Options.Project.ConcurrentBuilds;
            if (concurrentLimit > 0)
            {
                int actualConcurrent = 0;
                foreach (ProjectDef project in ServerMain.Instance.Engine.Projects)
                {
                    // Counts projects whose Status is Running: with limit 2, two running projects
                    // give true and one gives false.
                    if (project.Status == ProjectStatus.Running)
                    {
                        actualConcurrent++;
                    }
                }
                return actualConcurrent >= concurrentLimit;
            }
            return false;
        }

        #endregion

        #region Unit Test Items

        public FBUnitTestSummary[] GetUnitTestSummaries(string projectName, string buildID)
        {
            ProjectDef project = GetProject(projectName);

            using (LogSessionWrapper session = ServerMain.Instance.Engine.Log.GetSession(project.ProjectLogFilename))
            {
                // Unit test results are read from the project's log file by build ID, and for a
                // single run also by action ID.
                return session.Session.GetUnitTestSummaries(project.ProjectID, buildID);
            }
        }

        public FBUnitTestRun GetUnitTestRun(string projectName, string buildID, string actionID)
        {
            ProjectDef project = GetProject(projectName);

            using (LogSessionWrapper session = ServerMain.Instance.Engine.Log.GetSession(project.ProjectLogFilename))
            {
                return session.Session.GetUnitTestRun(project.ProjectID, buildID, actionID);
            }
        }

        #endregion

        #region

        public string[] GetProjectLogFileNames(string authenticationToken, string name)
        {
            // A null or empty name makes GetProject return null, giving an empty array; a hidden
            // or unknown project throws instead.
            ProjectDef project = GetProject(authenticationToken, name);

            if (project != null)
            {
                // Each project's log folder is named by its ProjectID under the base project
                // logging directory.
                string folderName = Path.Combine(Build.Constants.Base_Project_Logging_Directory, project.ProjectID);
                var reader = new RollingLogReader(folderName, ProjectLoggingProvider.ProjectLogFileNameProvider);
                return reader.GetAvailable().ToArray();
            }
            return new string[0];
        }

        public SolviRia.FinalBuilderServer.Logging.LogEntry[] GetProjectLogMessages(string authenticationToken, string name, string logFileName, int startEntry, int count)
        {
            ProjectDef project = GetProject(authenticationToken, name);

            if (project != null)
            {
                string folderName = Path.Combine(Build.Constants.Base_Project_Logging_Directory, project.ProjectID);
                var reader = new RollingLogReader(folderName, ProjectLoggingProvider.ProjectLogFileNameProvider);
                // With no file name, the first name the reader lists is used; if there is none, an
                // empty array is returned.
                if (string.IsNullOrEmpty(logFileName))
                {
                    logFileName = reader.GetAvailable().FirstOrDefault();
                    if (logFileName == null)
                    {
                        return new SolviRia.FinalBuilderServer.Logging.LogEntry[0];
                    }
                }
                return reader.GetContents(logFileName, 0, startEntry, count).ToArray();
            }
            return new SolviRia.FinalBuilderServer.Logging.LogEntry[0];
        }
        #endregion

        #region InvalidatePermissionsCache
        public static void InvalidatePermissionsCache()
        {
            // Static entry point that asks ServerMain to discard its cached view-projects data.
            ServerMain.Instance.InvalidateViewProjectsCache();
        }
        #endregion
    }
}
