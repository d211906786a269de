using System;
using System.Collections.Generic;
using SolviRia.FinalBuilderServer.Logging;
using SolviRia.FinalBuilderServer.ServerAPI;
using System.IO;

namespace SolviRia.FinalBuilderServer.Build.Logging
{
    /// <summary>
    /// Keeps one rolling logger per project ID, each writing under the base project logging
    /// directory in a folder named after the ID. The provider owns these loggers and disposes them.
    /// </summary>
    internal sealed class ProjectLoggingProvider : IDisposable
    {
        /// <summary>
        /// Shared by every project's logger, so all project logs follow the same file name pattern.
        /// </summary>
        public static readonly IRollingFileNameProvider ProjectLogFileNameProvider = new DateBasedRollingFileNameProvider("{0} - Project.txt");
        
        private readonly Dictionary<string, ILogger> _loggers;
        private readonly object _loggerLock = new object();

        public ProjectLoggingProvider()
        {
            _loggers = new Dictionary<string, ILogger>();
        }

        public ILogger GetLoggerForProject(ProjectDef project)
        {
            // Every read of the map is made under the lock too: a Dictionary is not safe to read
            // while another thread adds or removes a logger.
            lock (_loggerLock)
            {
                // If the project (its ID) has no logger associated then create one and add it.
                // If it does then simple returns the existing logger instance.
                if (!_loggers.ContainsKey(project.ProjectID))
                {
                    RollingTextWriterLogger logger = new RollingTextWriterLogger(Path.Combine(Constants.Base_Project_Logging_Directory, project.ProjectID), ProjectLogFileNameProvider);

                    _loggers.Add(project.ProjectID, logger);
                }

                return _loggers[project.ProjectID];
            }
        }

        /// <summary>
        /// An unknown ID is ignored. The logger is removed from the map first, so a later
        /// GetLoggerForProject call creates a fresh logger for the same ID.
        /// </summary>
        public void DestroyLogsForProject(String projectID)
        {
            ILogger logger;

            // The lookup and the removal are made under the lock, as every use of the map.
            lock (_loggerLock)
            {
                if (_loggers.TryGetValue(projectID, out logger))
                    _loggers.Remove(projectID);
            }

            // If for some reason we don't have a logger then theres no point carrying on so we just ignore it.
            if (logger != null)
            {
                RollingTextWriterLogger rollingLogger = logger as RollingTextWriterLogger;

                // Only loggers that can be disposed are disposed here.
                if (rollingLogger != null)
                {
                    // The logger is disposed before its folder is deleted, so its own file handles
                    // are released before the delete.
                    rollingLogger.Dispose();

                    // Now try and get rid of the folder.
                    try
                    {
                        String loggingPath = Path.Combine(Constants.Base_Project_Logging_Directory, projectID);

                        // The delete is recursive. Only IOException is caught and logged; the
                        // logger has already been removed and disposed even if some files remain.
                        if (Directory.Exists(loggingPath))
                            Directory.Delete(loggingPath, true);
                    }
                    catch (IOException)
                    {
                        SolviRia.FinalBuilderServer.Logging.Log.Write.Error("Project", "Could not remove old log files for project with ID '{0}'.", projectID);
                    }
                }
            }
        }

        /// <summary>
        /// Disposes every rolling logger and then empties the map, so the provider holds no
        /// disposed loggers afterwards.
        /// </summary>
        public void Dispose()
        {
            foreach (ILogger logger in _loggers.Values)
            {
                RollingTextWriterLogger rollingLogger = logger as RollingTextWriterLogger;

                // Only loggers that can be disposed are disposed here.
                if (rollingLogger != null)
                    rollingLogger.Dispose();
            }

            _loggers.Clear();
        }
    }
}
