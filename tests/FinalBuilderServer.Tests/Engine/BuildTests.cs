/*
 * These tests drive builds end to end through the shared Server. Each test adds its own project
 * whose tool file holds one directive per line, such as action, fail, wait, message, metric, test
 * or artifact. The test then starts the project, either at once or through the queue, and calls
 * Finished before it reads status, history, log rows, variables or queue contents. The login token
 * and Server are static and shared by every test in the class, so the project names must differ
 * between tests. Tests that suspend projects or all projects resume them in finally blocks so that
 * later tests are not held back.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using SolviRia.FinalBuilderServer.Conditions;
using SolviRia.FinalBuilderServer.Engine;
using SolviRia.FinalBuilderServer.Management.Authentication;
using SolviRia.FinalBuilderServer.Remoting;
using SolviRia.FinalBuilderServer.ServerAPI;
using Xunit;

namespace FinalBuilderServer.Tests.Engine
{
    /// <summary>
    /// Builds through IFBServerManager on the running build service: the queue, the runner, the
    /// FBCMD stand-in and the build log over the log service's named pipe.
    /// </summary>
    [Collection("Services")]
    public class BuildTests
    {
        /// <summary>
        /// xUnit creates a new instance for every test, so Lazy makes the login happen once for the
        /// whole class rather than once per test. If the login throws, Lazy keeps that exception
        /// and rethrows it to every later test.
        /// </summary>
        private static readonly Lazy<string> Token = new Lazy<string>(() => ManagementFixture.Login("admin", "admin"));
        private readonly string _token = Token.Value;

        private static IFBServerManager Server
        {
            get { return BuildServiceFixture.Server; }
        }

        /// <summary>Adds a project whose build tool file holds the lines; with none the file is missing.</summary>
        private void Project(string name, params string[] lines)
        {
            // With no lines, nothing is written, so the project is registered with a path to a
            // file that was not created by this call.
            string file = Path.Combine(BuildServiceFixture.DataFolder, name + ".fbp7");
            if (lines.Length > 0)
                File.WriteAllLines(file, lines);
            Server.AddProject(_token, name, "", "Builds", file, false, true, 10, false, 0, "", "");
        }

        /// <summary>
        /// Polls every 250 ms until the condition holds, failing the test with "timed out" after
        /// about 30 seconds. If the condition is already true, it returns without sleeping.
        /// </summary>
        private static void WaitUntil(Func<bool> condition)
        {
            Stopwatch watch = Stopwatch.StartNew();
            while (!condition())
            {
                Assert.True(watch.Elapsed < TimeSpan.FromSeconds(30), "timed out");
                Thread.Sleep(250);
            }
        }

        private string Id(string name)
        {
            return Server.GetProject(_token, name).ProjectID;
        }

        /// <summary>
        /// Waits until the project's first build has ended, polling with calls that need no round
        /// trip to the management service; returns the project as the list shows it.
        /// </summary>
        private ProjectDef Finished(string name)
        {
            string id = Id(name);
            WaitUntil(() =>
            {
                // A build that ends in a system error, such as a missing project file, can finish
                // without a history row. LastRunSystemError therefore also ends the wait, but only
                // once IsRunning is false.
                bool logged = Server.GetBuildHistory(name, false, 1, 1).Count > 0;
                ProjectDef project = Server.GetProjectById(_token, id);
                return !project.IsRunning && (logged || project.LastRunSystemError);
            });
            // The collection's copy of the project is returned because the assertions read Status
            // and Stats as the list presents them.
            return Server.GetProjectCollection(_token, new AllProjectsFilter())[name];
        }

        private BuildQueueItem[] Queued(string projectId)
        {
            // Other tests share the same build queue, so only this project's items are kept, in
            // the order the server lists them.
            return Server.GetQueuedBuilds(new ClientAuthentication(_token)).Where(item => item.ProjectId == projectId).ToArray();
        }

        [Fact]
        public void ProjectStartedAtOnceBuildsToSuccess()
        {
            Project("Good", "action Compile");
            Server.StartProject(_token, "Good", false);
            Assert.Equal(ProjectStatus.Success, Finished("Good").Status);
        }

        [Fact]
        public void QueuedProjectBuildsToSuccess()
        {
            Project("Queued", "action Compile");
            // True routes the start through the build queue instead of running it at once, as
            // QueueIsListedAndItemsRemovedAndCleared relies on.
            Server.StartProject(_token, "Queued", true);
            Assert.Equal(ProjectStatus.Success, Finished("Queued").Status);
        }

        [Fact]
        public void FailingBuildEndsInFailureWithItsLastError()
        {
            // The fail line ends the build, so "action Package" never runs. The log holds only the
            // Compile action and the failure text, which also becomes FailedReason and the single
            // error row.
            Project("Broken", "action Compile", "fail Tests broke", "action Package");
            Server.StartProject(_token, "Broken", false);
            Assert.Equal(ProjectStatus.Failure, Finished("Broken").Status);
            BuildHistoryDef build = Server.GetBuildHistory("Broken", false, 1, 1).Items.Single();
            Assert.Equal("Tests broke", build.FailedReason);
            Assert.Equal(new[] { "Compile", "Tests broke" }, Server.GetBuildLogRows("Broken", build.BuildID, null, false).Select(r => r.Text));
            Assert.Equal("Tests broke", Server.GetBuildLogErrorRows("Broken", build.BuildID).Single().Text);
        }

        [Fact]
        public void MissingProjectFileEndsWithTheToolsError()
        {
            Project("Missing");
            Server.StartProject(_token, "Missing", false);
            ProjectDef project = Finished("Missing");
            Assert.Equal(ProjectStatus.ConfigurationError, project.Status);
            // Checks that the tool's exit code and its error text are carried into the project's
            // last-run fields, and that the status is ConfigurationError rather than Failure.
            Assert.Equal(3, project.LastRunSystemErrorCode);
            Assert.Contains("FILENOTFOUND", project.LastRunSystemErrorReason);
        }

        [Fact]
        public void VariablesReachTheTool()
        {
            Project("Variables", "action Compile");
            Server.AddProjectVariable(_token, "Variables", new VariableDef("Config", "Debug", true));
            // The run-time value holds a semicolon, a space and a percent sign to prove it reaches
            // the tool unchanged. It is recorded together with the project's own variable, and the
            // results are sorted so the comparison does not depend on the order the server returns
            // them.
            Server.StartProject(_token, "Variables", false, new[] { new VariableDef("Target", "x86;x64 100%", true) }, false);
            Finished("Variables");
            string buildId = Server.GetBuildHistory("Variables", false, 1, 1).Items.Single().BuildID;
            Assert.Equal(new[] { "Config = Debug", "Target = x86;x64 100%" }, Server.GetBuildVariables("Variables", buildId).Select(v => v.ToString()).OrderBy(v => v));
        }

        [Fact]
        public void StopProjectStopsARunningBuild()
        {
            Project("Endless", "action Start", "wait 120");
            Server.StartProject(_token, "Endless", false);
            // When started without the queue, the project is already running by the time
            // StartProject returns, which is what lets StopProject act on a live build.
            Assert.True(Server.GetProject(_token, "Endless").IsRunning);
            // The first stop signals the tool's stop event, which Mono keeps inside the server
            // process; the runner takes it within a second, and a second stop terminates the tool.
            Server.StopProject(_token, "Endless");
            // The wait is longer than the one second the runner needs to take the first stop, so
            // the second call reaches a build that has already been signalled.
            Thread.Sleep(1500);
            Server.StopProject(_token, "Endless");
            Assert.Equal(ProjectStatus.Terminated, Finished("Endless").Status);
            Assert.True(Server.GetBuildHistory("Endless", false, 1, 1).Items.Single().BuildTerminated);
        }

        [Fact]
        public void StoppedBuildKeepsWhoIsResponsibleForTheFailure()
        {
            Project("Responsible", "action Start", "wait 120");
            // Responsibility is set before the build starts; the final assertion checks that
            // terminating the build does not clear it.
            Server.SetProjectResponsibility(_token, "Responsible", "admin", "Looking into it");
            Server.StartProject(_token, "Responsible", false);
            Server.StopProject(_token, "Responsible");
            Thread.Sleep(1500);
            Server.StopProject(_token, "Responsible");
            Assert.Equal(ProjectStatus.Terminated, Finished("Responsible").Status);
            Assert.Equal("admin", Server.GetCurrentProjectResponsibility("Responsible")?.Username);
        }

        [Fact]
        public void QueueIsListedAndItemsRemovedAndCleared()
        {
            Project("Held", "action Compile");
            // While the project is suspended, its queued builds cannot start, so both items stay
            // in the queue long enough to be listed. The finally block resumes the project even if
            // an assertion fails.
            Server.SuspendProject(_token, "Held", TimeSpan.FromHours(1), "holding the queue");
            try
            {
                Server.StartProject(_token, "Held", true);
                Server.StartProject(_token, "Held", true);
                BuildQueueItem[] queued = Queued(Id("Held"));
                Assert.Equal(2, queued.Length);
                // Removing the first item must leave exactly the second one, identified by its
                // queue item ID.
                Server.RemoveBuildFromQueue(queued[0]);
                Assert.Equal(queued[1].BuildQueueItemID, Queued(Id("Held")).Single().BuildQueueItemID);
                // ClearBuildQueue takes no project argument and empties the whole queue, leaving
                // nothing queued for Held.
                Server.ClearBuildQueue();
                Assert.False(Server.IsProjectQueued("Held"));
            }
            finally
            {
                Server.ResumeProject(_token, "Held");
            }
        }

        [Fact]
        public void ForcedQueueItemStartsAtOnce()
        {
            Project("Blocker", "wait 2");
            Project("Waiting", "action Compile");
            // While Blocker runs, this condition keeps Waiting in the queue. QueueDelay 60 shows
            // up as a one-hour Delay on the queue item, as the wait below expects.
            var condition = new ConcurrencyCondition { Active = true, Action = ConditionAction.Queue, Scope = ConditionScope.TriggersAndUsers, QueueDelay = 60 };
            condition.Projects.Add(Id("Blocker"));
            Server.AddCondition(_token, "Waiting", condition);
            Server.StartProject(_token, "Blocker", false);
            Server.StartProject(_token, "Waiting", true);
            string waiting = Id("Waiting");
            // Waits until the condition has been evaluated and the item is holding with its full
            // delay, so the later reevaluation is not racing the first evaluation.
            WaitUntil(() => Queued(waiting).Single().Delay == TimeSpan.FromMinutes(60));
            Finished("Blocker");
            // Blocker has finished, so reevaluating the item lets Waiting start now instead of
            // after the hour-long delay.
            Server.ReevaluateQueueItem(Queued(waiting).Single());
            Assert.Equal(ProjectStatus.Success, Finished("Waiting").Status);
        }

        [Fact]
        public void SuspendedProjectBuildsOnlyWhenResumed()
        {
            Project("Paused", "action Compile");
            Server.SuspendProject(_token, "Paused", TimeSpan.FromHours(1), "maintenance");
            Server.StartProject(_token, "Paused", true);
            // A suspended project accepts the queued start but does not run it; the build only
            // begins after ResumeProject.
            Assert.False(Server.GetProject(_token, "Paused").IsRunning);
            Assert.True(Server.IsProjectQueued("Paused"));
            Server.ResumeProject(_token, "Paused");
            Assert.Equal(ProjectStatus.Success, Finished("Paused").Status);
        }

        [Fact]
        public void AllProjectsAreSuspendedAndResumed()
        {
            Project("Frozen", "action Compile");
            // The finally block lifts the freeze for every project, including those from other
            // tests, even when an assertion inside fails.
            Server.SuspendAllProjects(_token, TimeSpan.FromHours(1), "release freeze");
            try
            {
                Assert.True(Server.AllProjectsSuspended());
                Assert.Equal("release freeze", Server.GetProject(_token, "Frozen").Suspension.Reason);
            }
            finally
            {
                Server.ResumeAllSuspendedProjects(_token);
            }
            Assert.False(Server.AllProjectsSuspended());
            // After the resume, Suspension goes back to null rather than holding an ended
            // suspension.
            Assert.Null(Server.GetProject(_token, "Frozen").Suspension);
        }

        [Fact]
        public void FinishedBuildsLogComesBackThroughTheLogService()
        {
            Project("Logged", "action Compile", "message Compiled 3 files", "metric Size Bytes 1234",
                "action Test", "test Core Adds pass 5", "test Core Divides fail 7", "artifact File out/app.exe");
            Server.StartProject(_token, "Logged", false);
            ProjectDef project = Finished("Logged");
            // There was one build, so TotalSuccess is 1. LastRunUnitTestsTotal counts both test
            // lines, and the failing test does not fail the build, since RunStatus is true below.
            Assert.Equal(1, project.Stats.TotalSuccess);
            Assert.Equal(2, project.Stats.LastRunUnitTestsTotal);

            BuildHistoryDef build = Server.GetBuildHistory("Logged", false, 1, 10).Items.Single();
            Assert.True(build.RunStatus);
            // The date-range overload with today for both bounds must find the same single build
            // as the paged query.
            Assert.Equal(build.BuildID, Server.GetBuildHistory("Logged", DateTime.Today, DateTime.Today).Single().BuildID);
            // Only action lines appear as top-level log rows; message, metric, test and artifact
            // lines are reached through their own queries below.
            Assert.Equal(new[] { "Compile", "Test" }, Server.GetBuildLogRows("Logged", build.BuildID, null, false).Select(r => r.Text));
            // "3 FILES" matches "Compiled 3 files", so the keyword search ignores case.
            Assert.Equal("Compiled 3 files", Server.GetBuildLogRowsFromKeyword("Logged", build.BuildID, "3 FILES").Single().Text);
            // The metric line gives the name Size, the series Bytes and the value 1234, which
            // comes back as the text "1234".
            Assert.Equal("1234", Server.GetMetricData("Logged", "Size", true, DateTime.Today, DateTime.Today).Single()["Bytes"].Single().Data);
            FBUnitTestSummary tests = Server.GetUnitTestSummaries("Logged", build.BuildID).Single();
            Assert.Equal(new[] { 1, 1 }, new[] { tests.TotalPassed, tests.TotalFailed });
            Assert.Equal(new[] { "Adds", "Divides" }, Server.GetUnitTestRun("Logged", build.BuildID, tests.ActionID).Results.Select(r => r.Name));
            Assert.Equal("out/app.exe", Server.GetBuildArtifacts("Logged", build.BuildID).Single().Value);

            // Only a user who may delete history deletes the build's log.
            Assert.ThrowsAny<Exception>(() => Server.DeleteBuildLog(string.Empty, "Logged", build.BuildID));
            Assert.Single(Server.GetBuildHistory("Logged", false, 1, 10).Items);
            Server.DeleteBuildLog(_token, "Logged", build.BuildID);
            Assert.Empty(Server.GetBuildHistory("Logged", false, 1, 10).Items);
        }
    }
}
