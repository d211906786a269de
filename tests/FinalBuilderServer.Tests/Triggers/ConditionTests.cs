/*
 * Checks that build conditions on a project can hold back, queue or discard builds that triggers
 * start, on the shared running build service. Each test adds projects through TriggerTestBase and
 * attaches one condition. It then lets a one-shot RunProcessTrigger fire and watches the project
 * log and the build queue. A queued build is released by changing what the condition checks and
 * calling ReevaluateQueueItem. A discarded build never produces the 'Project has been triggered'
 * log line, and no queue item for it remains.
 */
using System;
using System.IO;
using System.Linq;
using SolviRia.FinalBuilderServer.Conditions;
using SolviRia.FinalBuilderServer.Engine;
using SolviRia.FinalBuilderServer.ServerAPI;
using SolviRia.FinalBuilderServer.Triggers;
using Xunit;

namespace FinalBuilderServer.Tests.Triggers
{
    /// <summary>Conditions of the build queue holding back or letting through triggered builds.</summary>
    [Collection("Services")]
    public class ConditionTests : TriggerTestBase
    {
        /// <summary>
        /// Creates an active condition named after its type. QueueDelay 1 shows up below as a
        /// one-minute Delay on the held queue item. The tests fill Triggers with trigger IDs, or
        /// with "*" to cover triggers added later.
        /// </summary>
        private static T Condition<T>(ConditionAction action, params string[] triggers) where T : ConditionDef, new()
        {
            var condition = new T { Name = typeof(T).Name, Active = true, Action = action, QueueDelay = 1 };
            condition.Triggers.AddRange(triggers);
            return condition;
        }

        /// <summary>A trigger that fires once: mkdir succeeds only while the folder is missing.</summary>
        private static RunProcessTrigger Once(string name)
        {
            // A fresh folder name for each trigger: the first poll's mkdir creates it and exits 0,
            // and every later poll fails because the folder already exists.
            string folder = Path.Combine(BuildServiceFixture.DataFolder, Guid.NewGuid().ToString("N"));
            return new RunProcessTrigger { Name = name, Executable = "mkdir", Arguments = folder, CheckExitCode = true, ExitCodeRange = "0", PollingInterval = Polling, Active = true };
        }

        private bool Held(string project)
        {
            // Any log line starting with this text counts, whatever condition wording follows it.
            return Log(project).Any(m => m.StartsWith("Build condition has not been satisfied"));
        }

        [Fact]
        public void TimeConditionQueuesTheBuildUntilOutsideItsHours()
        {
            AddProject("TimeCondition");
            var condition = Condition<TimeCondition>(ConditionAction.Queue, "*");
            // Now lies inside the one-hour-either-side window, so the condition holds the build.
            condition.BeginTime = DateTime.Now.AddHours(-1);
            condition.EndTime = DateTime.Now.AddHours(1);
            Server.AddCondition(Token, "TimeCondition", condition);
            RunProcessTrigger trigger = Once("Once");
            Server.AddTrigger(Token, "TimeCondition", trigger);

            Assert.True(WaitUntil(() => Held("TimeCondition")));
            BuildQueueItem item = Server.GetNextBuildQueueItem("TimeCondition");
            // The held item carries the condition's one-minute QueueDelay and the ID of the
            // condition that stopped it.
            Assert.Equal(TimeSpan.FromMinutes(1), item.Delay);
            Assert.Equal(condition.Id, item.ConditionId);
            Assert.False(Started("TimeCondition", trigger));

            // Moving the window to two to three hours ahead leaves now outside it, so reevaluating
            // the held item lets the build start.
            condition.BeginTime = DateTime.Now.AddHours(2);
            condition.EndTime = DateTime.Now.AddHours(3);
            Server.UpdateCondition(Token, "TimeCondition", condition);
            Server.ReevaluateQueueItem(item);
            Assert.True(WaitUntil(() => Started("TimeCondition", trigger)));
        }

        [Fact]
        public void TimeSinceConditionDiscardsABuildSoonAfterTheOtherTrigger()
        {
            AddProject("TimeSince");
            // A once-off time trigger set to now fires straight away, giving the condition a last
            // triggered run to measure from.
            TimeTrigger nightly = Scheduled("Nightly", TriggerFrequency.tfOnceOff, DateTime.Now);
            RunProcessTrigger ci = Once("CI");
            var condition = Condition<TimeSinceCondition>(ConditionAction.Discard, ci.TriggerID);
            condition.Type = TimeSinceType.LastTriggeredRun;
            condition.TriggerId = nightly.TriggerID;
            // The log renders 60 as 'in the last 1 hours', so Duration counts minutes.
            condition.Duration = 60;
            Server.AddCondition(Token, "TimeSince", condition);
            Server.AddTrigger(Token, "TimeSince", nightly);
            Assert.True(WaitUntil(() => Started("TimeSince", nightly)));

            Server.AddTrigger(Token, "TimeSince", ci);

            Assert.True(WaitUntil(() => Log("TimeSince").Contains("Build condition has not been satisfied - 'Do not start if the project was triggered by 'Nightly' in the last 1 hours'")));
            // The CI trigger did fire, but with Discard its build was neither queued nor started.
            Assert.True(Trigger("TimeSince", ci).LastTriggered.HasValue);
            Assert.False(Server.IsProjectQueued("TimeSince"));
            Assert.False(Started("TimeSince", ci));
        }

        [Fact]
        public void LastResultConditionQueuesTheBuildWhileTheOtherProjectIsBroken()
        {
            AddProject("Dependency", "fail Broken");
            AddProject("Dependent");
            Server.StartProject(Token, "Dependency", false);
            Assert.True(WaitUntil(() => Built("Dependency") != null));
            var condition = Condition<LastResultCondition>(ConditionAction.Queue, "*");
            condition.ProjectId = Id("Dependency");
            // RequiredResult false together with Queue holds the build while the dependency's last
            // build failed, as the expected log text states.
            condition.RequiredResult = false;
            Server.AddCondition(Token, "Dependent", condition);
            RunProcessTrigger trigger = Once("Once");
            Server.AddTrigger(Token, "Dependent", trigger);

            Assert.True(WaitUntil(() => Log("Dependent").Contains("Build condition has not been satisfied - 'Do not start when Dependency's last build result was a failure.'")));
            Assert.False(Started("Dependent", trigger));

            // Rewriting the dependency's project file to a single plain action makes its next
            // build succeed.
            File.WriteAllText(Path.Combine(BuildServiceFixture.DataFolder, "Dependency.fbp7"), "action Compile");
            Server.StartProject(Token, "Dependency", false);
            Assert.True(WaitUntil(() => Built("Dependency") != null && Built("Dependency").RunStatus));
            // With the dependency now successful, reevaluating the held item lets the queued build
            // go ahead.
            Server.ReevaluateQueueItem(Server.GetNextBuildQueueItem("Dependent"));
            Assert.True(WaitUntil(() => Started("Dependent", trigger)));
        }

        [Fact]
        public void ConcurrencyConditionDiscardsTheBuildWhileAnotherProjectRuns()
        {
            AddProject("Running", "wait 5");
            AddProject("Concurrent");
            var condition = Condition<ConcurrencyCondition>(ConditionAction.Discard, "*");
            // The condition watches Running, which the 'wait 5' project line keeps running, as the
            // IsRunning assertion below checks.
            condition.Projects.Add(Id("Running"));
            Server.AddCondition(Token, "Concurrent", condition);
            Server.StartProject(Token, "Running", false);
            Assert.True(Server.GetProject(Token, "Running").IsRunning);
            RunProcessTrigger whileRunning = Once("While running");
            Server.AddTrigger(Token, "Concurrent", whileRunning);

            Assert.True(WaitUntil(() => Held("Concurrent")));
            Assert.False(Server.IsProjectQueued("Concurrent"));

            // Once Running has finished, a new trigger's build is no longer blocked.
            Assert.True(WaitUntil(() => Built("Running") != null));
            RunProcessTrigger afterwards = Once("Afterwards");
            Server.AddTrigger(Token, "Concurrent", afterwards);
            Assert.True(WaitUntil(() => Started("Concurrent", afterwards)));
            // The build discarded during the run never starts later, even after the other project
            // has finished.
            Assert.False(Started("Concurrent", whileRunning));
        }

        [Fact]
        public void ProjectQueuedConditionDiscardsASecondBuildOfTheProject()
        {
            AddProject("QueuedTwice");
            Server.AddCondition(Token, "QueuedTwice", Condition<ProjectQueuedCondition>(ConditionAction.Discard, "*"));
            RunProcessTrigger first = Once("First");
            // TriggerDelay 5 keeps the first build in the queue for five minutes, long enough for
            // the second trigger to fire in the meantime.
            first.TriggerDelay = 5;
            Server.AddTrigger(Token, "QueuedTwice", first);
            Assert.True(WaitUntil(() => Server.IsProjectQueued("QueuedTwice")));

            RunProcessTrigger second = Once("Second");
            Server.AddTrigger(Token, "QueuedTwice", second);

            Assert.True(WaitUntil(() => Held("QueuedTwice")));
            Assert.True(Trigger("QueuedTwice", second).LastTriggered.HasValue);
            // Exactly one queue entry remains for this project, so the second trigger's build was
            // dropped, not added.
            Assert.Single(Server.GetQueuedBuilds(new SolviRia.FinalBuilderServer.Management.Authentication.ClientAuthentication(Token)), item => item.ProjectId == Server.GetProject(Token, "QueuedTwice").ProjectID);
            // Reevaluating releases the first build early, without waiting out its trigger delay.
            Server.ReevaluateQueueItem(Server.GetNextBuildQueueItem("QueuedTwice"));
            Assert.True(WaitUntil(() => Started("QueuedTwice", first)));
            Assert.False(Started("QueuedTwice", second));
        }
    }
}
