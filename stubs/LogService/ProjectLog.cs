// Stand-in for a project log file of the outside logging service (see Program.cs): the builds of
// the projects that share one log file, with their rows, metrics, unit tests, artifacts, trigger
// output and variables, kept in memory and saved to that file after every change.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Runtime.Serialization.Formatters.Binary;
using System.Text;
using System.Xml.Serialization;
using SolviRia.FinalBuilderServer.Build.Log_Manager;
using SolviRia.FinalBuilderServer.ServerAPI;
using SolviRia.FinalBuilderServer.Triggers.Output;

namespace LogService
{
    [Serializable]
    class ProjectLog
    {
        private static readonly Dictionary<string, ProjectLog> Loaded = new Dictionary<string, ProjectLog>();

        [NonSerialized]
        private string _path;
        private readonly List<Build> _builds = new List<Build>();

        public static ProjectLog Open(string path)
        {
            path = Path.GetFullPath(path);
            ProjectLog log;
            if (!Loaded.TryGetValue(path, out log))
            {
                if (File.Exists(path))
                    using (var file = File.OpenRead(path))
                        log = (ProjectLog)new BinaryFormatter().Deserialize(file);
                else
                    log = new ProjectLog();
                log._path = path;
                Loaded[path] = log;
            }
            return log;
        }

        /// <summary>
        /// Runs one request: the server's queries (Get…) and changes, and the build tool's writes
        /// (StartBuild, AddRow, AddMetric, AddUnitTest, AddVariable, AddArtifact, AddTriggerOutput, EndBuild).
        /// </summary>
        public string Call(string function, Dictionary<string, string> request)
        {
            Func<string, string> p = key => request.ContainsKey(key) ? request[key] : null;
            string projectId = p("ProjectID");
            Build build = p("BuildID") == null || function == "StartBuild" ? null : Find(p("BuildID"));
            string reply = Answer(function, p, projectId, build);
            if (!function.StartsWith("Get") && function != "ReleaseSession")
            {
                Directory.CreateDirectory(Path.GetDirectoryName(_path));
                using (var file = File.Create(_path))
                    new BinaryFormatter().Serialize(file, this);
            }
            return reply;
        }

        private string Answer(string function, Func<string, string> p, string projectId, Build build)
        {
            switch (function)
            {
                case "OpenLogFile":
                case "CloseLogFile":
                case "ReleaseSession":
                    return "OK";
                case "GetBuildStatistics":
                    return Xml(Stats(projectId) ?? new ProjectStatsDef());
                case "GetProjectStatistics":
                    var statistics = new ProjectStatsCollection();
                    foreach (var stats in p("ProjectIDList").Split(',').Select(Stats).Where(s => s != null))
                        statistics.Add(stats);
                    return Xml(statistics);
                case "GetBuildHistory":
                    BuildHistoryDef[] history = Builds(projectId, bool.Parse(p("IncludeDeleted"))).Select(b => b.History).ToArray();
                    if (p("FromDate") != null)
                        return Xml(history.Where(h => h.RunStart >= Date(p("FromDate")) && h.RunStart <= Date(p("ToDate"))).ToArray());
                    int start = int.Parse(p("Start"));
                    return Xml(new Subset<BuildHistoryDef>(history.Skip(start - 1).Take(int.Parse(p("PageSize"))).ToArray(), start, history.Length));
                case "GetBuildHistoryItem":
                    return Xml(build.History);
                case "ResetHistory":
                    _builds.RemoveAll(b => b.ProjectID == projectId);
                    return "OK";
                case "DeleteBuildItem":
                    build.History.Deleted = true;
                    return "OK";
                case "EnsureLogFinished":
                    // Still running after the tool has exited: the build was cut short.
                    if (build.History.BuildRunning)
                        build.History.RunFinish = DateTime.FromOADate(2);
                    return "OK";
                case "GetBuildLogRows":
                    return Rows(build, build.Rows.Where(r => r.ParentId == p("ParentID")));
                case "GetSpecificBuildLogRows":
                    if (p("Filter") == "Search")
                        return Rows(build, build.Rows.Where(r => r.Text.IndexOf(p("Keyword"), StringComparison.OrdinalIgnoreCase) >= 0));
                    var status = p("Filter") == "Error" ? BuildLogRowStatus.Error : BuildLogRowStatus.ErrorIgnored;
                    return Rows(build, build.Rows.Where(r => r.Status == status));
                case "GetRunningLogRows":
                    Build running = Builds(projectId, false).FirstOrDefault(b => b.History.BuildRunning);
                    return Rows(running, running == null ? new Row[0] : running.Rows);
                case "GetBuildLogRow":
                    return Xml(build.Rows.Single(r => r.Id == p("RowID")).ToDef(build));
                case "GetBuildLogAsXML":
                    // The whole log, texts plain, for the server's static (XSLT) view.
                    return Xml(build.Rows.Select(r => { BuildLogRowDef row = r.ToDef(build); row.Text = r.Text; return row; }).ToArray());
                case "GetMetricCategories":
                    var categories = new MetricCategories();
                    categories.AddRange(Builds(projectId, false).SelectMany(b => b.Metrics).Select(m => m.Category).Distinct());
                    return Xml(categories);
                case "GetMetricCategoryData":
                    var category = new MetricCategory { Name = p("Category") };
                    foreach (Build b in Builds(projectId, false).Reverse().Where(b => (b.History.RunStatus || bool.Parse(p("IncludeFailed"))) && b.History.RunStart >= Date(p("FromDate")) && b.History.RunStart <= Date(p("ToDate"))))
                        foreach (MetricEntry m in b.Metrics.Where(m => m.Category == category.Name))
                        {
                            if (!category.Contains(m.Name))
                                category.Add(new Metric { Name = m.Name });
                            category[m.Name].Add(new MetricData { BuildId = b.History.BuildID, BuildTitle = b.History.LogTitle, Date = b.History.RunStart, Data = m.Value });
                        }
                    return Xml(new MetricCollection { category });
                case "GetSingleMetricValue":
                    MetricEntry single = build.Metrics.FirstOrDefault(m => m.Category == p("Category") && m.Name == p("Name"));
                    return single == null ? string.Empty : single.Value;
                case "GetMetricValues":
                    return Xml(build.Metrics.Where(m => m.Category == p("Category") && p("Names").Split(',').Contains(m.Name)).Select(m => new MetricValue { Name = m.Name, Value = m.Value }).ToArray());
                case "GetBuildArtifacts":
                    return Xml(build.Artifacts.ToArray());
                case "GetTriggerOutput":
                    return Xml(build.TriggerOutput.ToArray());
                case "GetBuildVariableValues":
                    return Xml(build.Variables.Select(v => new BuildVariableValueDef(v.Key, Base64(v.Value))).ToArray());
                case "GetUnitTestSummaries":
                    return Xml(build.Tests.Select(t => new FBUnitTestSummary { ActionID = t.Key, Name = t.Value.Name, TotalPassed = t.Value.TotalPassed, TotalFailed = t.Value.TotalFailed, TotalNotRun = t.Value.TotalNotRun, TotalDuration = t.Value.TotalDuration }).ToArray());
                case "GetUnitTestRun":
                    return Xml(build.Tests[p("ActionID")]);

                case "StartBuild":
                    _builds.Add(new Build { ProjectID = projectId, History = { BuildID = p("BuildID"), RunStart = DateTime.Now, RunFinish = DateTime.FromOADate(0), StartedBy = p("StartedBy"), LogTitle = p("Title") } });
                    int max;
                    int.TryParse(p("MaxBuildLogs"), out max);
                    while (max > 0 && Builds(projectId, true).Count() > max)
                        _builds.Remove(Builds(projectId, true).Last());
                    return "OK";
                case "AddRow":
                    var row = new Row { Id = (build.Rows.Count + 1).ToString(), ParentId = p("ParentID"), Text = p("Text"), Time = DateTime.Now };
                    row.Type = (BuildLogRowType)Enum.Parse(typeof(BuildLogRowType), p("RowType"));
                    row.Status = (BuildLogRowStatus)Enum.Parse(typeof(BuildLogRowStatus), p("Status"));
                    build.Rows.Add(row);
                    return row.Id;
                case "AddMetric":
                    build.Metrics.RemoveAll(m => m.Category == p("Category") && m.Name == p("Name"));
                    build.Metrics.Add(new MetricEntry { Category = p("Category"), Name = p("Name"), Value = p("Value") });
                    return "OK";
                case "AddUnitTest":
                    FBUnitTestRun run;
                    if (!build.Tests.TryGetValue(p("ActionID"), out run))
                        build.Tests[p("ActionID")] = run = new FBUnitTestRun { Name = p("Run"), Results = new FBUnitTestResult[0] };
                    bool passed = bool.Parse(p("Result"));
                    long time = long.Parse(p("Time"));
                    run.Results = run.Results.Concat(new[] { new FBUnitTestResult { Name = p("Test"), Time = time, Executed = true, Result = passed, StartTime = DateTime.Now, EndTime = DateTime.Now } }).ToArray();
                    run.TotalRun++;
                    run.TotalDuration += time;
                    build.History.UnitTestsDuration += (int)time;
                    if (passed)
                        build.History.UnitTestsPassed = ++run.TotalPassed;
                    else
                        build.History.UnitTestsFailed = ++run.TotalFailed;
                    return "OK";
                case "AddVariable":
                    build.Variables.Add(new KeyValuePair<string, string>(p("Name"), p("Value")));
                    return "OK";
                case "AddArtifact":
                    build.Artifacts.Add(new Artifact((ArtifactType)Enum.Parse(typeof(ArtifactType), p("Type"), true), p("Value")));
                    return "OK";
                case "AddTriggerOutput":
                    using (var file = File.OpenRead(p("File")))
                        build.TriggerOutput.AddRange(((FileModificationTriggerOutput)new XmlSerializer(typeof(FileModificationTriggerOutput)).Deserialize(file)).Items);
                    return "OK";
                case "EndBuild":
                    build.History.RunFinish = DateTime.Now;
                    build.History.RunStatus = bool.Parse(p("Result"));
                    Row error = build.Rows.LastOrDefault(r => r.Status == BuildLogRowStatus.Error);
                    if (!build.History.RunStatus && error != null)
                        build.History.FailedReason = error.Text;
                    return "OK";
                default:
                    return "<!ERROR>Unknown function " + function;
            }
        }

        private Build Find(string buildId)
        {
            Build build = _builds.Find(b => string.Equals(b.History.BuildID, buildId, StringComparison.OrdinalIgnoreCase));
            if (build == null)
                throw new ArgumentException("Unknown build " + buildId);
            return build;
        }

        /// <summary>The builds of a project, newest first.</summary>
        private IEnumerable<Build> Builds(string projectId, bool includeDeleted)
        {
            return Enumerable.Reverse(_builds).Where(b => b.ProjectID == projectId && (includeDeleted || !b.History.Deleted));
        }

        private ProjectStatsDef Stats(string projectId)
        {
            BuildHistoryDef[] history = Builds(projectId, false).Select(b => b.History).ToArray();
            if (history.Length == 0)
                return null;
            BuildHistoryDef last = history[0];
            return new ProjectStatsDef
            {
                ProjectID = projectId,
                CurrentlyRunning = last.BuildRunning,
                LastRunResult = last.BuildRunning ? null : last.RunStatus,
                LastRunDate = last.RunStart,
                LastRunFinish = last.RunFinish,
                LastRunStartedBy = last.StartedBy,
                TotalSuccess = history.Count(h => h.RunStatus),
                TotalFailed = history.Count(h => !h.RunStatus && !h.BuildRunning),
                LastRunUnitTestsPassed = last.UnitTestsPassed,
                LastRunUnitTestsFailed = last.UnitTestsFailed,
                LastRunUnitTestsNotRun = last.UnitTestsNotRun,
                LastRunUnitTestsDuration = last.UnitTestsDuration
            };
        }

        private static string Rows(Build build, IEnumerable<Row> rows)
        {
            return Xml(rows.Select(r => r.ToDef(build)).ToArray());
        }

        private static DateTime Date(string value)
        {
            return DateTime.ParseExact(value, "yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture);
        }

        /// <summary>Texts go to the server in base64 of UTF-8, as it decodes them.</summary>
        private static string Base64(string text)
        {
            return Convert.ToBase64String(Encoding.UTF8.GetBytes(text ?? string.Empty));
        }

        private static string Xml<T>(T value)
        {
            var text = new StringWriter();
            new XmlSerializer(typeof(T)).Serialize(text, value);
            return text.ToString();
        }

        [Serializable]
        private class Build
        {
            public string ProjectID;
            public BuildHistoryDef History = new BuildHistoryDef();
            public List<Row> Rows = new List<Row>();
            public List<MetricEntry> Metrics = new List<MetricEntry>();
            public List<KeyValuePair<string, string>> Variables = new List<KeyValuePair<string, string>>();
            public List<Artifact> Artifacts = new List<Artifact>();
            public List<FileModificationItem> TriggerOutput = new List<FileModificationItem>();
            public Dictionary<string, FBUnitTestRun> Tests = new Dictionary<string, FBUnitTestRun>();
        }

        [Serializable]
        private class MetricEntry
        {
            public string Category, Name, Value;
        }

        [Serializable]
        private class Row
        {
            public string Id, ParentId, Text;
            public BuildLogRowType Type;
            public BuildLogRowStatus Status;
            public DateTime Time;

            public BuildLogRowDef ToDef(Build build)
            {
                bool failed = Status == BuildLogRowStatus.Error;
                var tag = failed ? BuildLogRowTagType.Error : Status == BuildLogRowStatus.ErrorIgnored ? BuildLogRowTagType.Warning : BuildLogRowTagType.Information;
                return new BuildLogRowDef(Id, Base64(Text), build.Rows.Exists(r => r.ParentId == Id), Type, !failed, Time, Time, tag) { Status = Status };
            }
        }
    }
}
