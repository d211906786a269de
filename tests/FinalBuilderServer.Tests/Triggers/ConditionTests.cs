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
        private static T Condition<T>(ConditionAction action, params string[] triggers) where T : ConditionDef, new()
        {
            var condition = new T { Name = typeof(T).Name, Active = true, Action = action, QueueDelay = 1 };
            condition.Triggers.AddRange(triggers);
            return condition;
        }

        /// <summary>A trigger that fires once: mkdir succeeds only while the folder is missing.</summary>
        private static RunProcessTrigger Once(string name)
        {
            string folder = Path.Combine(BuildServiceFixture.DataFolder, Guid.NewGuid().ToString("N"));
            return new RunProcessTrigger { Name = name, Executable = "mkdir", Arguments = folder, CheckExitCode = true, ExitCodeRange = "0", PollingInterval = Polling, Active = true };
        }

        private bool Held(string project)
        {
            return Log(project).Any(m => m.StartsWith("Build condition has not been satisfied"));
        }

        [Fact]
        public void TimeConditionQueuesTheBuildUntilOutsideItsHours()
        {
            AddProject("TimeCondition");
            var condition = Condition<TimeCondition>(ConditionAction.Queue, "*");
            condition.BeginTime = DateTime.Now.AddHours(-1);
            condition.EndTime = DateTime.Now.AddHours(1);
            Server.AddCondition(Token, "TimeCondition", condition);
            RunProcessTrigger trigger = Once("Once");
            Server.AddTrigger(Token, "TimeCondition", trigger);

            Assert.True(WaitUntil(() => Held("TimeCondition")));
            BuildQueueItem item = Server.GetNextBuildQueueItem("TimeCondition");
            Assert.Equal(TimeSpan.FromMinutes(1), item.Delay);
            Assert.Equal(condition.Id, item.ConditionId);
            Assert.False(Started("TimeCondition", trigger));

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
            TimeTrigger nightly = Scheduled("Nightly", TriggerFrequency.tfOnceOff, DateTime.Now);
            RunProcessTrigger ci = Once("CI");
            var condition = Condition<TimeSinceCondition>(ConditionAction.Discard, ci.TriggerID);
            condition.Type = TimeSinceType.LastTriggeredRun;
            condition.TriggerId = nightly.TriggerID;
            condition.Duration = 60;
            Server.AddCondition(Token, "TimeSince", condition);
            Server.AddTrigger(Token, "TimeSince", nightly);
            Assert.True(WaitUntil(() => Started("TimeSince", nightly)));

            Server.AddTrigger(Token, "TimeSince", ci);

            Assert.True(WaitUntil(() => Log("TimeSince").Contains("Build condition has not been satisfied - 'Do not start if the project was triggered by 'Nightly' in the last 1 hours'")));
            Assert.True(Trigger("TimeSince", ci).LastTriggered.HasValue);
            Assert.False(Server.IsProjectQueued("TimeSince"));
            Assert.False(Started("TimeSince", ci));
        }

        [Fact]
        public void ProjectQueuedConditionDiscardsASecondBuildOfTheProject()
        {
            AddProject("QueuedByCondition");
            Server.AddCondition(Token, "QueuedByCondition", Condition<ProjectQueuedCondition>(ConditionAction.Discard, "*"));
            RunProcessTrigger first = Once("First");
            first.TriggerDelay = 5;
            Server.AddTrigger(Token, "QueuedByCondition", first);
            Assert.True(WaitUntil(() => Server.IsProjectQueued("QueuedByCondition")));

            RunProcessTrigger second = Once("Second");
            Server.AddTrigger(Token, "QueuedByCondition", second);

            Assert.True(WaitUntil(() => Held("QueuedByCondition")));
            Assert.True(Trigger("QueuedByCondition", second).LastTriggered.HasValue);
            Assert.Single(Server.GetQueuedBuilds(new SolviRia.FinalBuilderServer.Management.Authentication.ClientAuthentication(Token)), item => item.ProjectId == Server.GetProject(Token, "QueuedByCondition").ProjectID);
            Server.ReevaluateQueueItem(Server.GetNextBuildQueueItem("QueuedByCondition"));
            Assert.True(WaitUntil(() => Started("QueuedByCondition", first)));
            Assert.False(Started("QueuedByCondition", second));
        }
    }
}
