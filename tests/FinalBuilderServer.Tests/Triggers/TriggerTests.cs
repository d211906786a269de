/*
 * Covers each trigger type as the running build service polls it: time and interval schedules, an
 * excepted weekday, completion of another project, processes judged by exit code or output, Python
 * scripts, termination, timeouts and trigger delays. Every test builds its triggers in code and
 * adds them to fresh projects through TriggerTestBase. It then waits on the project log's
 * 'triggered' line, on LastTriggered, or on the error state the server records for the trigger.
 * Several tests run sh, mkdir, sleep, ln and cat, so they need a Unix-like system.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using SolviRia.FinalBuilderServer.Scripting;
using SolviRia.FinalBuilderServer.ServerAPI;
using SolviRia.FinalBuilderServer.Triggers;
using SolviRia.FinalBuilderServer.Triggers.Output;
using Xunit;

namespace FinalBuilderServer.Tests.Triggers
{
    /// <summary>Each kind of trigger polled by the running build service, firing builds or not.</summary>
    [Collection("Services")]
    public class TriggerTests : TriggerTestBase
    {
        [Fact]
        public void TimeTriggersFireABuildAtTheirTime()
        {
            // Three seconds ahead, so both triggers are added before their time comes and fire on
            // schedule, not at once.
            DateTime at = DateTime.Now.AddSeconds(3);
            AddProject("Daily");
            AddProject("Monthly");
            TimeTrigger daily = Scheduled("Every day", TriggerFrequency.tfDaily, at);
            TimeTrigger monthly = Scheduled("Every month", TriggerFrequency.tfMonthly, at);
            // A monthly schedule also needs a day of the month; using today's day makes it due at
            // the same moment as the daily one.
            monthly.Properties[TimeTrigger.cDayOfMonth].AsInteger = at.Day;
            Server.AddTrigger(Token, "Daily", daily);
            Server.AddTrigger(Token, "Monthly", monthly);

            Assert.True(WaitUntil(() => Started("Daily", daily) && Started("Monthly", monthly)));
            Assert.True(Trigger("Daily", daily).LastTriggered >= at);
            Assert.True(Trigger("Monthly", monthly).LastTriggered >= at);
        }

        [Fact]
        public void IntervalScheduleSkipsExceptedDays()
        {
            AddProject("Interval");
            AddProject("IntervalExcept");
            // A start and last run two minutes back, with a one-minute interval, make both
            // triggers due as soon as they are added.
            DateTime lastRun = DateTime.Now.AddMinutes(-2);
            TimeTrigger interval = Scheduled("Each minute", TriggerFrequency.tfInterval, lastRun);
            TimeTrigger except = Scheduled("Each minute but today", TriggerFrequency.tfInterval, lastRun);
            foreach (TimeTrigger trigger in new[] { interval, except })
            {
                trigger.Properties[TimeTrigger.cIntervalScheduleValue].AsInteger = 1;
                trigger.Properties[TimeTrigger.cIntervalExceptTimeFrom].AsString = "-1";
                trigger.Properties[TimeTrigger.cIntervalExceptOnDay].AsInteger = (int)IntervalExceptDay.None;
                trigger.LastTriggered = lastRun;
            }
            // Today's weekday name is parsed into IntervalExceptDay, e.g. Tuesday becomes
            // IntervalExceptDay.Tuesday, so this trigger is due but excluded today.
            except.Properties[TimeTrigger.cIntervalExceptOnDay].AsInteger =
                (int)Enum.Parse(typeof(IntervalExceptDay), DateTime.Now.DayOfWeek.ToString());
            Server.AddTrigger(Token, "IntervalExcept", except);
            Server.AddTrigger(Token, "Interval", interval);

            Assert.True(WaitUntil(() => Started("Interval", interval)));
            // Four polling intervals, 2 s, pass after the other trigger fired, and the excepted
            // trigger's LastTriggered must still equal lastRun.
            System.Threading.Thread.Sleep(4 * Polling);
            Assert.Equal(lastRun, Trigger("IntervalExcept", except).LastTriggered);
            Assert.False(Started("IntervalExcept", except));
        }

        [Fact]
        public void ProjectCompletionTriggerFiresWhenTheOtherProjectSucceedsOnly()
        {
            AddProject("Upstream");
            AddProject("UpstreamBroken", "fail Broken");
            AddProject("Downstream");
            var afterGood = new ProjectCompletionTrigger { Name = "After Upstream", ProjectID = Id("Upstream"), CompletionType = ProjectCompletionType.Success, PollingInterval = Polling, Active = true };
            // Both triggers ask for Success, so only the upstream project that builds without
            // failing should fire one.
            var afterBroken = new ProjectCompletionTrigger { Name = "After UpstreamBroken", ProjectID = Id("UpstreamBroken"), CompletionType = ProjectCompletionType.Success, PollingInterval = Polling, Active = true };
            Server.AddTrigger(Token, "Downstream", afterBroken);
            Server.AddTrigger(Token, "Downstream", afterGood);

            Server.StartProject(Token, "UpstreamBroken", false);
            Server.StartProject(Token, "Upstream", false);

            Assert.True(WaitUntil(() => Started("Downstream", afterGood)));
            Assert.True(WaitUntil(() => Built("UpstreamBroken") != null));
            // The broken upstream did finish and failed, so the trigger waiting for its success
            // must not have fired, even after four more polls.
            Assert.False(Built("UpstreamBroken").RunStatus);
            System.Threading.Thread.Sleep(4 * Polling);
            Assert.Null(Trigger("Downstream", afterBroken).LastTriggered);
            Assert.True(WaitUntil(() => Built("Downstream") != null));
            Assert.True(Built("Downstream").RunStatus);
        }

        [Fact]
        public void RunProcessTriggerFiresOnItsExitCodeOrOutputOnly()
        {
            AddProject("RunProcess");
            // The shell prints and exits with 3, which lies in the 1,3->4 range, so the exit code
            // alone fires this trigger.
            var exitCode = new RunProcessTrigger { Name = "Exit code", VerboseLogging = true, Executable = "sh", Arguments = "-c \"echo built; exit 3\"", CheckExitCode = true, ExitCodeRange = "1,3->4", PollingInterval = Polling, Active = true };
            var output = new RunProcessTrigger { Name = "Output", VerboseLogging = true, Executable = "sh", Arguments = "-c \"echo ready\"", CheckOutput = true, OutputMatchString = "ready", PollingInterval = Polling, Active = true };
            // Both checks are set and neither is met: the exit code 0 is not 1, and 'not yet' does
            // not contain 'ready'.
            var neither = new RunProcessTrigger { Name = "Neither", VerboseLogging = true, Executable = "sh", Arguments = "-c \"echo not yet\"", CheckExitCode = true, ExitCodeRange = "1", CheckOutput = true, OutputMatchString = "ready", PollingInterval = Polling, Active = true };
            Server.AddTrigger(Token, "RunProcess", neither);
            Server.AddTrigger(Token, "RunProcess", exitCode);
            Server.AddTrigger(Token, "RunProcess", output);

            Assert.True(WaitUntil(() => Started("RunProcess", exitCode) && Started("RunProcess", output)));
            // VerboseLogging puts the process output and the trigger's decision into the project
            // log, which these two assertions read.
            Assert.Contains(Log("RunProcess"), m => m.Contains("built") && m.Contains("Process terminated with exit code: 3") && m.Contains("Exit Code : Triggering"));
            Assert.Contains(Log("RunProcess"), m => m.Contains("not yet") && m.Contains("String does not match: Not Triggering"));
            Assert.Null(Trigger("RunProcess", neither).LastTriggered);
            Assert.False(Started("RunProcess", neither));
        }

        [Fact]
        public void RunProcessTriggerRunsAProgramInAFolderWithASpace()
        {
            string folder = Path.Combine(BuildServiceFixture.DataFolder, "Run Process");
            Directory.CreateDirectory(folder);
            // A link to /bin/sh inside the 'Run Process' folder gives an executable path
            // containing a space; the trigger firing shows the path is run whole.
            Process.Start("ln", "-sf /bin/sh \"" + Path.Combine(folder, "sh") + "\"").WaitForExit();
            AddProject("SpacedPath");
            var trigger = new RunProcessTrigger { Name = "Spaced", Executable = Path.Combine(folder, "sh"), Arguments = "-c \"echo ready\"", CheckOutput = true, OutputMatchString = "ready", PollingInterval = Polling, Active = true };
            Server.AddTrigger(Token, "SpacedPath", trigger);

            Assert.True(WaitUntil(() => Started("SpacedPath", trigger)));
        }

        [Fact]
        public void ScriptTriggerFiresWhenTheScriptSaysSo()
        {
            string folder = Path.Combine(BuildServiceFixture.DataFolder, "Script");
            Directory.CreateDirectory(folder);
            AddProject("Script");
            var script = new ScriptBasedTrigger
            {
                Name = "Script", Language = ScriptLanguage.Python, PollingInterval = Polling, Active = true,
                OnExecuteScript = string.Join("\n",
                    "result = Context.ExecuteProgram('/bin/sh', '" + folder + "', '-c \"cat flag\"')",
                    "print('flag says %s' % result.StdOut.strip())",
                    "if result.ExitCode == 0:",
                    "    Context.AddFileModificationItem('src/main.c', 'Modified', 'alice', result.StdOut, 'File', '42')",
                    "    Context.SetTriggered()")
            };
            Server.AddTrigger(Token, "Script", script);

            // Printed text ends up in DebuggingMessages, so 'flag says' there shows the script has
            // run, while a null LastTriggered shows it has not fired.
            Assert.True(WaitUntil(() => (((ScriptBasedTrigger)Trigger("Script", script)).DebuggingMessages ?? "").Contains("flag says")));
            Assert.Null(Trigger("Script", script).LastTriggered);

            // Writing the flag makes cat exit 0, so the next poll adds the file item and fires.
            File.WriteAllText(Path.Combine(folder, "flag"), "go");
            Assert.True(WaitUntil(() => Started("Script", script)));
            Assert.Contains("[Information] flag says go", ((ScriptBasedTrigger)Trigger("Script", script)).DebuggingMessages);
            // The build gets the trigger's file list (-*C file) and logs it.
            Assert.True(WaitUntil(() => Built("Script") != null));
            // The file modification item the script added comes back from the build's log, with
            // its user attribute intact.
            FileModificationItem item = Server.GetTriggerOutputFromLog("Script", Built("Script").BuildID).Single();
            Assert.Equal("src/main.c", item.Name);
            Assert.Equal("alice", item.Attributes[FileModificationItemAttribute.User]);
        }

        [Fact]
        public void TerminatingARunningTriggerKillsItsProcessAndStopsIt()
        {
            AddProject("Terminate");
            var trigger = new RunProcessTrigger { Name = "Long", VerboseLogging = true, Executable = "sleep", Arguments = "60", CheckExitCode = true, ExitCodeRange = "0", PollingInterval = Polling, Active = true };
            Server.AddTrigger(Token, "Terminate", trigger);
            // A duration above zero means the sleep process is running at this moment.
            Assert.True(WaitUntil(() => Server.GetTriggerRunDuration(Token, "Terminate", trigger.TriggerID) > TimeSpan.Zero));

            Server.TerminateTrigger(Token, "Terminate", trigger.TriggerID);

            // The killed process is logged with exit code -1, and the test allows only 5 s for
            // that line to appear.
            Assert.True(WaitUntil(() => Log("Terminate").Any(m => m.Contains("Process terminated with exit code: -1")), 5));
            Assert.Equal(TimeSpan.Zero, Server.GetTriggerRunDuration(Token, "Terminate", trigger.TriggerID));
            // Terminating also leaves the trigger inactive, and no build starts from it.
            Assert.False(Trigger("Terminate", trigger).Active);
            Assert.False(Started("Terminate", trigger));
        }

        [Fact]
        public void ATriggerProcessOverItsTimeoutIsAnError()
        {
            AddProject("Timeout");
            // Timeout is 500 ms, far below the 60 s sleep, so every run exceeds it.
            var trigger = new RunProcessTrigger { Name = "Slow", Executable = "sleep", Arguments = "60", CheckExitCode = true, ExitCodeRange = "0", Timeout = 500, PollingInterval = Polling, Active = true };
            Server.AddTrigger(Token, "Timeout", trigger);

            Assert.True(WaitUntil(() => Trigger("Timeout", trigger).HasError));
            // The message states the timeout in minutes: 500 ms is
            // TimeSpan.FromMilliseconds(500).TotalMinutes, about 0.00833, formatted by the same
            // concatenation on both sides.
            Assert.Equal("Trigger process execution timed out after " + TimeSpan.FromMilliseconds(500).TotalMinutes + " minutes.", Trigger("Timeout", trigger).ErrorMessage);
            Assert.False(Started("Timeout", trigger));
        }

        [Fact]
        public void ATriggerDelayHoldsTheBuildInTheQueue()
        {
            AddProject("Delay");
            // mkdir succeeds once only, so the trigger fires once.
            var trigger = new RunProcessTrigger { Name = "Delayed", Executable = "mkdir", Arguments = Path.Combine(BuildServiceFixture.DataFolder, "Delayed"), CheckExitCode = true, ExitCodeRange = "0", TriggerDelay = 5, PollingInterval = Polling, Active = true };
            Server.AddTrigger(Token, "Delay", trigger);

            // The trigger has fired and its build now waits in the queue for the delay.
            Assert.True(WaitUntil(() => Server.IsProjectQueued("Delay")));
            SolviRia.FinalBuilderServer.Engine.BuildQueueItem item = Server.GetNextBuildQueueItem("Delay");
            // TriggerDelay 5 appears on the queue item as five minutes.
            Assert.Equal(TimeSpan.FromMinutes(5), item.Delay);
            Assert.False(Started("Delay", trigger));

            // Reevaluating makes the queue check the item now, and the build starts without the
            // five minutes passing.
            Server.ReevaluateQueueItem(item);
            Assert.True(WaitUntil(() => Started("Delay", trigger)));
        }
    }
}
