using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using SolviRia.FinalBuilderServer.Build.Log_Manager;
using SolviRia.FinalBuilderServer.Remoting;
using SolviRia.FinalBuilderServer.ServerAPI;
using SolviRia.FinalBuilderServer.ServerAPI.Exceptions;
using SolviRia.FinalBuilderServer.Triggers;

namespace FinalBuilderServer.Tests.Triggers
{
    /// <summary>
    /// Projects with triggers and conditions on the running build service (IFBServerManager), and
    /// waits on what the engine records: trigger state and the project log.
    /// </summary>
    public abstract class TriggerTestBase : IDisposable
    {
        protected const int Polling = 500;
        protected readonly string Token = ManagementFixture.Login("admin", "admin");
        private readonly List<string> _projects = new List<string>();

        protected TriggerTestBase()
        {
            // A trigger that never fires, polled often: the trigger queue sleeps 10 s when empty.
            try
            {
                Server.GetProject(Token, "Ticker");
            }
            catch (ProjectNotFoundException)
            {
                AddProject("Ticker");
                Server.AddTrigger(Token, "Ticker", Scheduled("Never", TriggerFrequency.tfOnceOff, DateTime.MaxValue.AddDays(-1)));
                _projects.Remove("Ticker");
            }
        }

        protected static IFBServerManager Server
        {
            get { return BuildServiceFixture.Server; }
        }

        /// <summary>Adds a project whose build tool file (FBCMD stand-in) holds the lines, by default one action.</summary>
        protected void AddProject(string name, params string[] lines)
        {
            string file = Path.Combine(BuildServiceFixture.DataFolder, name + ".fbp7");
            File.WriteAllLines(file, lines.Length > 0 ? lines : new[] { "action Compile" });
            Server.AddProject(Token, name, "", "Triggers", file, false, true, 10, false, 0, "", "");
            _projects.Add(name);
        }

        protected string Id(string project)
        {
            return Server.GetProject(Token, project).ProjectID;
        }

        /// <summary>The project's last build once it has ended, else null.</summary>
        protected BuildHistoryDef Built(string project)
        {
            Subset<BuildHistoryDef> builds = Server.GetBuildHistory(project, false, 1, 1);
            return builds.Count > 0 && !Server.GetProject(Token, project).IsRunning ? builds.Items.Single() : null;
        }

        protected static TimeTrigger Scheduled(string name, TriggerFrequency frequency, DateTime at)
        {
            var trigger = new TimeTrigger { Name = name, PollingInterval = Polling, Active = true };
            trigger.CreateProperties();
            trigger.Properties[TimeTrigger.cFrequency].AsInteger = (int)frequency;
            trigger.Properties[TimeTrigger.cStartDateTime].AsDateTime = at;
            return trigger;
        }

        protected TriggerDef Trigger(string project, TriggerDef trigger)
        {
            return Server.GetTriggerForProject(Token, project, trigger.TriggerID);
        }

        protected string[] Log(string project)
        {
            return Server.GetProjectLogMessages(Token, project, null, 0, 10000).Select(entry => entry.Message).ToArray();
        }

        /// <summary>Whether the build queue has started a build of the project for the trigger.</summary>
        protected bool Started(string project, TriggerDef trigger)
        {
            return Log(project).Contains(string.Format("Project has been triggered by '[Trigger] {0}'.", trigger.Name));
        }

        protected static bool WaitUntil(Func<bool> condition, int seconds = 20)
        {
            DateTime end = DateTime.Now.AddSeconds(seconds);
            while (!condition())
            {
                if (DateTime.Now > end)
                    return false;
                Thread.Sleep(200);
            }
            return true;
        }

        public void Dispose()
        {
            foreach (string project in _projects)
                Server.DeleteProject(Token, project);
        }
    }
}
