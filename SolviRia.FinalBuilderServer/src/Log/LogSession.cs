/*
 * Wraps one connection to the logging service and exposes each log query and command as a method
 * that fills a LogRequest and sends it. Construction opens the connection at once. The session ID
 * comes later through Initialise, which the object pool calls with the log file name, and Reset
 * releases that ID so the object can be reused. Methods that need data send with a typed reply and
 * return its decoded Value, while OpenLogFile and CloseLogFile send without reading a reply. Error
 * and busy replies surface as exceptions from LogReply.
 */
using System;
using System.Text;

using SolviRia.FinalBuilderServer.Build.Log_Manager;
using SolviRia.FinalBuilderServer.Log.Connection;
using SolviRia.FinalBuilderServer.Logging;
using SolviRia.FinalBuilderServer.ServerAPI;
using SolviRia.FinalBuilderServer.Triggers.Output;

namespace SolviRia.FinalBuilderServer.Log
{
    class LogSession : IDisposable, IPooledObject
    {
        /// <summary>
        /// Owned by this session: it is created and connected in the constructor and disposed in
        /// Dispose.
        /// </summary>
        private readonly ILogConnection _connection;

        public Guid SessionID { get; set; }

        public string LogFile { get; set; }

        public LogSession()
        {
            // If Connect throws, construction fails. When the pool creates sessions through
            // Activator, this failure arrives wrapped in a TargetInvocationException, which
            // LogSessionWrapper catches.
            _connection = ConnectionFactory.Create();
            _connection.Connect();
            Logging.Log.Write.Debug("Log", "Connection Established");
        }

        public void OpenLogFile()
        {
            var request = new LogRequest(SessionID, "OpenLogFile");
            // Sent without reading a reply, so any error the service reports for this call is not
            // seen here.
            _connection.SendRequest(request);
        }

        public void CloseLogFile()
        {
            var request = new LogRequest(SessionID, "CloseLogFile");
            _connection.SendRequest(request);
        }

        /// <summary>
        /// Formats dates as "yyyy-MM-dd HH:mm:ss" on a 24-hour clock with no zone or fraction, the
        /// form every date parameter in this class uses.
        /// </summary>
        private static string ConvertToNexusDateTimeString(DateTime date)
        {
            return date.ToString("yyyy-MM-dd HH:mm:ss");
        }

        public ProjectStatsDef GetProjectStatistics(string projectId)
        {
            var request = new LogRequest(SessionID, "GetBuildStatistics");
            request.Parameters.Add("ProjectID", projectId);
            return _connection.SendRequest<ProjectStatsDef>(request).Value;
        }

        public ProjectStatsCollection GetProjectStatistics(string[] projectIDs)
        {
            // Joins the IDs with commas by appending one after each ID and then removing the last,
            // so {"a","b"} gives "a,b," and then "a,b". At least one ID is required: with an empty
            // array there is nothing to remove, and Remove(-1, 1) throws
            // ArgumentOutOfRangeException.
            var builder = new StringBuilder();
            foreach (var id in projectIDs)
            {
                builder.AppendFormat("{0},", id);
            }
            builder.Remove(builder.Length - 1, 1);

            var request = new LogRequest(SessionID, "GetProjectStatistics");
            request.Parameters.Add("ProjectIDList", builder.ToString());
            return _connection.SendRequest<ProjectStatsCollection>(request).Value;
        }

        /// <summary>
        /// Pages through the history. Start and PageSize are passed as given, and the booleans go
        /// as "True" or "False" from bool.ToString.
        /// </summary>
        public Subset<BuildHistoryDef> GetBuildHistory(string projectId, bool includeDeleted, int start, int pageSize)
        {
            var request = new LogRequest(SessionID, "GetBuildHistory");
            request.Parameters.Add("ProjectID", projectId);
            request.Parameters.Add("IncludeDeleted", includeDeleted.ToString());
            request.Parameters.Add("Start", start.ToString());
            request.Parameters.Add("PageSize", pageSize.ToString());
            return _connection.SendRequest<Subset<BuildHistoryDef>>(request).Value;
        }

        public BuildHistoryDef[] GetBuildHistory(string projectId, DateTime fromDate, DateTime toDate)
        {
            var request = new LogRequest(SessionID, "GetBuildHistory");
            request.Parameters.Add("ProjectID", projectId);
            request.Parameters.Add("IncludeDeleted", "true");
            // Always includes deleted builds and widens the range to whole days. The time of
            // fromDate is set to 00:00:00 and that of toDate to 23:59:59, so both end days are
            // covered in full whatever times were passed.
            request.Parameters.Add("FromDate", ConvertToNexusDateTimeString(new DateTime(fromDate.Year, fromDate.Month, fromDate.Day, 0, 0, 0)));
            request.Parameters.Add("ToDate", ConvertToNexusDateTimeString(new DateTime(toDate.Year, toDate.Month, toDate.Day, 23, 59, 59)));
            return _connection.SendRequest<BuildHistoryDef[]>(request).Value;
        }

        public BuildHistoryDef GetBuildHistoryItem(string projectId, string buildId)
        {
            var request = new LogRequest(SessionID, "GetBuildHistoryItem");
            request.Parameters.Add("ProjectID", projectId);
            request.Parameters.Add("BuildID", buildId);
            return _connection.SendRequest<BuildHistoryDef>(request).Value;
        }

        public void ResetBuildHistory(string projectID)
        {
            var request = new LogRequest(SessionID, "ResetHistory");
            request.Parameters.Add("ProjectID", projectID);
            // The typed send reads the reply, so an error or busy marker from the service is
            // raised as an exception; the reply text is then discarded. DeleteBuildItem and
            // EnsureLogFinished work the same way.
            _connection.SendRequest<string>(request);
        }

        public void DeleteBuildItem(string buildId)
        {
            var request = new LogRequest(SessionID, "DeleteBuildItem");
            request.Parameters.Add("BuildID", buildId);

            _connection.SendRequest<string>(request);
        }

        public void EnsureLogFinished(string projectId, string buildId)
        {
            var request = new LogRequest(SessionID, "EnsureLogFinished");
            request.Parameters.Add("ProjectID", projectId);
            request.Parameters.Add("BuildID", buildId);

            _connection.SendRequest<string>(request);
        }

        public BuildLogRowDef[] GetBuildLogRows(string buildId, string parentId)
        {
            var request = new LogRequest(SessionID, "GetBuildLogRows");
            request.Parameters.Add("BuildID", buildId);
            // A null or empty parentId is sent as parent "0".
            request.Parameters.Add("ParentID", string.IsNullOrEmpty(parentId) ? "0" : parentId);
            return _connection.SendRequest<BuildLogRowDef[]>(request).Value;
        }

        public BuildLogRowDef[] GetBuildLogRowsFromKeyword(string buildId, string keyword)
        {
            var request = new LogRequest(SessionID, "GetSpecificBuildLogRows");
            request.Parameters.Add("BuildID", buildId);
            // The three GetSpecificBuildLogRows calls differ only in Filter: "Search" with a
            // Keyword here, and "Error" and "IgnoredError" in the two methods below.
            request.Parameters.Add("Filter", "Search");
            request.Parameters.Add("Keyword", keyword);

            return _connection.SendRequest<BuildLogRowDef[]>(request).Value;
        }

        public BuildLogRowDef[] GetBuildLogErrorRows(string buildId)
        {
            var request = new LogRequest(SessionID, "GetSpecificBuildLogRows");
            request.Parameters.Add("BuildID", buildId);
            request.Parameters.Add("Filter", "Error");

            return _connection.SendRequest<BuildLogRowDef[]>(request).Value;
        }

        public BuildLogRowDef[] GetBuildLogIgnoredErrorRows(string buildId)
        {
            var request = new LogRequest(SessionID, "GetSpecificBuildLogRows");
            request.Parameters.Add("BuildID", buildId);
            request.Parameters.Add("Filter", "IgnoredError");

            return _connection.SendRequest<BuildLogRowDef[]>(request).Value;
        }

        public BuildLogRowDef[] GetBuildLogRunningRows(string projectId)
        {
            var request = new LogRequest(SessionID, "GetRunningLogRows");
            request.Parameters.Add("ProjectId", projectId);

            return _connection.SendRequest<BuildLogRowDef[]>(request).Value;
        }

        public BuildLogRowDef GetBuildLogRow(string buildId, string rowId)
        {
            var request = new LogRequest(SessionID, "GetBuildLogRow");
            request.Parameters.Add("BuildID", buildId);
            request.Parameters.Add("RowID", rowId);
            return _connection.SendRequest<BuildLogRowDef>(request).Value;
        }

        public string GetEntireBuildLog(string projectId, string buildId)
        {
            var request = new LogRequest(SessionID, "GetBuildLogAsXML");
            request.Parameters.Add("ProjectID", projectId);
            request.Parameters.Add("BuildID", buildId);
            // Returned as the raw UTF-8 reply text, because string replies are neither
            // XML-deserialized nor stripped of control characters.
            return _connection.SendRequest<string>(request).Value;
        }

        public MetricCategories GetMetricCategories(string projectId)
        {
            var request = new LogRequest(SessionID, "GetMetricCategories");
            request.Parameters.Add("ProjectID", projectId);
            return _connection.SendRequest<MetricCategories>(request).Value;
        }

        public MetricCollection GetMetrics(string projectId, string category, bool includeFailed, DateTime fromDate, DateTime toDate)
        {
            var request = new LogRequest(SessionID, "GetMetricCategoryData");
            request.Parameters.Add("ProjectID", projectId);
            request.Parameters.Add("Category", category);
            request.Parameters.Add("IncludeFailed", includeFailed.ToString());
            // Same whole-day widening of the date range as the date-based GetBuildHistory.
            request.Parameters.Add("FromDate", ConvertToNexusDateTimeString(new DateTime(fromDate.Year, fromDate.Month, fromDate.Day, 0, 0, 0)));
            request.Parameters.Add("ToDate", ConvertToNexusDateTimeString(new DateTime(toDate.Year, toDate.Month, toDate.Day, 23, 59, 59)));
            return _connection.SendRequest<MetricCollection>(request).Value;
        }
        public Artifact[] GetBuildArtifacts(string projectID, string buildID)
        {
            var request = new LogRequest(SessionID, "GetBuildArtifacts");
            request.Parameters.Add("ProjectID", projectID);
            request.Parameters.Add("BuildID", buildID);
            return _connection.SendRequest<Artifact[]>(request).Value;
        }

        public FileModificationItem[] GetTriggerOutput(string projectID, string buildID)
        {
            var request = new LogRequest(SessionID, "GetTriggerOutput");
            request.Parameters.Add("ProjectID", projectID);
            request.Parameters.Add("BuildID", buildID);
            return _connection.SendRequest<FileModificationItem[]>(request).Value;
        }

        public BuildVariableValueDef[] GetBuildVariableValues(string projectId, string buildId)
        {
            var request = new LogRequest(SessionID, "GetBuildVariableValues");
            request.Parameters.Add("ProjectID", projectId);
            request.Parameters.Add("BuildID", buildId);

            return _connection.SendRequest<BuildVariableValueDef[]>(request).Value;
        }

        internal T GetSingleMetricValue<T>(string projectID, string buildID, string category, string name)
        {

            LogRequest request = new LogRequest(SessionID, "GetSingleMetricValue");
            request.Parameters.Add("ProjectID", projectID);
            request.Parameters.Add("BuildID", buildID);
            request.Parameters.Add("Category", category);
            request.Parameters.Add("Name", name);

            // The value arrives as text and is converted with Convert.ChangeType, so "42" with T
            // as int gives 42. An empty reply gives default(T), and text that cannot be converted
            // makes ChangeType throw.
            var value = _connection.SendRequest<string>(request).Value;
            if (!String.IsNullOrEmpty(value))
                return (T)Convert.ChangeType(value, typeof(T));
            else
                return default(T);
        }

        internal MetricValue[] GetMetricValues(string projectID, string buildID, string category, params string[] names)
        {
            var nameList = String.Empty;
            // Joins the names with commas and puts none before the first, so ("a", "b", "c") gives
            // "a,b,c"; no names gives an empty string.
            for (int i = 0; i < names.Length; i++)
            {
                if (i > 0)
                    nameList = nameList + "," + names[i];
                else
                    nameList += names[i];
            }

            LogRequest request = new LogRequest(SessionID, "GetMetricValues");
            request.Parameters.Add("ProjectID", projectID);
            request.Parameters.Add("BuildID", buildID);
            request.Parameters.Add("Category", category);
            request.Parameters.Add("Names", nameList);
            return _connection.SendRequest<MetricValue[]>(request).Value;
        }

        internal FBUnitTestSummary[] GetUnitTestSummaries(string projectID, string buildID)
        {
            var request = new LogRequest(SessionID, "GetUnitTestSummaries");
            request.Parameters.Add("ProjectID", projectID);
            request.Parameters.Add("BuildID", buildID);
            return _connection.SendRequest<FBUnitTestSummary[]>(request).Value;
        }

        internal FBUnitTestRun GetUnitTestRun(string projectID, string buildID, string actionID)
        {
            var request = new LogRequest(SessionID, "GetUnitTestRun");
            request.Parameters.Add("ProjectID", projectID);
            request.Parameters.Add("BuildID", buildID);
            request.Parameters.Add("ActionID", actionID);
            return _connection.SendRequest<FBUnitTestRun>(request).Value;
        }

        #region IDisposable

        public void Dispose()
        {
            if (_connection != null)
            {
                // Disposing the connection disconnects it. The session ID is not released here;
                // Reset does that.
                _connection.Dispose();
                Logging.Log.Write.Debug("Log", "Connection Destroyed");
            }
        }

        #endregion

        #region IPooledObject

        /// <summary>
        /// A session counts as initialised once CreateSession has stored a non-empty ID; Reset sets
        /// it back to Guid.Empty.
        /// </summary>
        public bool IsInitialised { get { return Guid.Empty != SessionID; } }

        public void Initialise(params object[] values)
        {
            // Takes exactly one value, the log file name. A value that is not a string becomes a
            // null LogFile through the as cast.
            if (values.Length != 1) { throw new ArgumentException("Unexpected initialisation values."); }

            LogFile = values[0] as string;
            SessionID = CreateSession(LogFile);
            Logging.Log.Write.Debug("Log", "** Start Session: {0}", SessionID);
        }

        private Guid CreateSession(string logFile)
        {
            // Sent with Guid.Empty because no session exists yet, which LogRequest writes as an
            // empty SessionId line.
            var request = new LogRequest(Guid.Empty, "CreateSession");
            request.Parameters.Add("LogDirectory", ServerConstants.LogDirectory);
            request.Parameters.Add("LogFileName", logFile);

            string result = _connection.SendRequest<string>(request).Value;
            // Takes the text after the first '=' as the GUID, so a reply "SessionId={...}" yields
            // the braced GUID, which the Guid constructor accepts. With no '=', IndexOf gives -1
            // and the whole reply is parsed. A reply that is not a GUID makes the constructor
            // throw FormatException.
            string sessionId = result.Substring(result.IndexOf('=') + 1);
            return new Guid(sessionId);
        }

        public void Reset()
        {
            // Releases the session on the service and waits for its reply, so an error reply
            // throws before the local ID and log file are cleared.
            var request = new LogRequest(SessionID, "ReleaseSession");
            _connection.SendRequest<string>(request);
            Logging.Log.Write.Debug("Log", "-* Closes Session: {0}", SessionID);

            LogFile = null;
            SessionID = Guid.Empty;
        }

        #endregion IPooledObject
    }
}
