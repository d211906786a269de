/*
 * Runs the tray notifier's own client classes against the web site served by WebSiteFixture, with
 * builds carried out by the build service from the shared collection. Tests write a small build
 * tool file per project, add the project through the server manager and connect a ServiceProxy
 * with Connect. Where a build is started, Finished polls until the status leaves the running
 * states. WinForms parts such as the context menu, start form, status window and popups are
 * created directly and driven through handlers or clicks. Project names differ per test because
 * the services and their projects persist across tests.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using FinalBuilderServer.Notification;
using FinalBuilderServer.Notification.Configuration;
using FinalBuilderServer.Notification.Forms;
using FinalBuilderServer.Notification.Service;
using FinalBuilderServer.Tests.Web;
using Xunit;
using ContextMenu = FinalBuilderServer.Notification.Forms.Menu.ContextMenu;
using Settings = SolviRia.FinalBuilderServer.Notification.Properties.Settings;
using ServerAPI = SolviRia.FinalBuilderServer.ServerAPI;

namespace FinalBuilderServer.Tests.Notifier
{
    /// <summary>The tray notifier's jobs against the served site, through its own client classes.</summary>
    [Collection("Services")]
    public class NotifierSiteTests : IClassFixture<WebSiteFixture>, IClassFixture<DisplayFixture>
    {
        /// <summary>
        /// Stores the single server in the notifier settings before creating the proxy. Update
        /// fetches once, and a failed login shows up as IsFaulted rather than as an exception.
        /// </summary>
        private static ServiceProxy Connect(string password)
        {
            var server = new ServerDescription(WebSiteFixture.Url, "admin", password, "Test", false);
            Settings.Default.Servers = new[] { server };
            var service = new ServiceProxy(server);
            service.Update();
            return service;
        }

        /// <summary>Adds a project whose build tool file holds the lines (see the FBCMD stand-in).</summary>
        private static void AddProject(string name, string group, params string[] lines)
        {
            // The file goes in the build service's data folder with one line per argument, so
            // ("X", "", "fail Broken") writes a single line.
            string file = Path.Combine(BuildServiceFixture.DataFolder, name + ".fbp7");
            File.WriteAllLines(file, lines);
            BuildServiceFixture.Server.AddProject(ManagementFixture.Login("admin", "admin"), name, "", group, file, false, true, 10, false, 0, "", "");
        }

        /// <summary>Polls the site until the project's build has ended.</summary>
        private static ProjectInformation Finished(ServiceProxy service, string name)
        {
            // Rereads every 250 ms and fails the test once 30 seconds have passed without the
            // build ending.
            Stopwatch watch = Stopwatch.StartNew();
            while (true)
            {
                service.Update();
                ProjectStatus status = service.Projects[name].Status;
                // NeverRun counts as unfinished, so a build that was started but not yet picked up
                // is still waited for; any other status ends the wait.
                if (status != ProjectStatus.NeverRun && status != ProjectStatus.Running && status != ProjectStatus.Stopping && status != ProjectStatus.Terminating)
                    return service.Projects[name];
                Assert.True(watch.Elapsed < TimeSpan.FromSeconds(30), "timed out");
                Thread.Sleep(250);
            }
        }

        private static string[] BuildVariables(string name)
        {
            // Takes the single newest entry from the build history and lists its variables as
            // text, which the tests match in the form Name = Value.
            string buildId = BuildServiceFixture.Server.GetBuildHistory(name, false, 1, 1).Items.Single().BuildID;
            return BuildServiceFixture.Server.GetBuildVariables(name, buildId).Select(v => v.ToString()).ToArray();
        }

        [Fact]
        public void WrongPasswordFaultsTheServerWithTheSitesMessage()
        {
            ServiceProxy service = Connect("wrong");
            Assert.True(service.IsFaulted);
            // The expected text wraps the site's message in the web service fault prefix.
            Assert.Equal("Server was unable to process request. ---> Incorrect user name and/or password", service.Fault.Message);
        }

        [Fact]
        public void MenuListsTheSitesProjects()
        {
            AddProject("NotifierListed", "", "action Compile");
            ServiceProxy service = Connect("admin");
            // A project that has never been built shows NeverRun before any menu is built.
            Assert.Equal(ProjectStatus.NeverRun, service.Projects["NotifierListed"].Status);
            using (var menu = new ContextMenu())
            {
                // The menu is filled from the proxy's project list; each project item must carry
                // the five actions in this order.
                menu.Update(service);
                var item = menu.Items.OfType<ToolStripMenuItem>().Single(i => i.Text == "NotifierListed");
                Assert.Equal(new[] { "Show Last Error", "Start Project", "Stop Project", "View Project Log", "View Project History" },
                    item.DropDownItems.OfType<ToolStripMenuItem>().Select(i => i.Text).ToArray());
            }
        }

        [Fact]
        public void StartReachesTheBuildService()
        {
            AddProject("NotifierStarted", "", "action Compile");
            ServiceProxy service = Connect("admin");
            service.Start("NotifierStarted");
            Assert.Equal(ProjectStatus.Success, Finished(service, "NotifierStarted").Status);
        }

        [Fact]
        public void StartFormSendsThePromptedVariables()
        {
            AddProject("NotifierPrompted", "", "action Compile");
            var variable = new ServerAPI.VariableDef("Target", "Debug", true) { Prompt = new ServerAPI.VariablePrompt(ServerAPI.VariablePromptType.DropDownList) { Values = "Debug\nRelease" } };
            BuildServiceFixture.Server.AddProjectVariable(ManagementFixture.Login("admin", "admin"), "NotifierPrompted", variable);
            ServiceProxy service = Connect("admin");
            // Gives the non-public static Program.ServicePolling a poller by reflection before the
            // form is created.
            typeof(Program).GetProperty("ServicePolling", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, new ServicePoller());
            using (var form = new FormStart(service, "NotifierPrompted"))
            {
                // Showing the form creates its controls; choosing Release in the drop-down and
                // clicking the accept button starts the build with that value.
                form.Show();
                ((ComboBox)form.Controls.Find("comboBoxValue", true).Single()).SelectedItem = "Release";
                ((Button)form.AcceptButton).PerformClick();
            }
            Finished(service, "NotifierPrompted");
            // The build records the chosen value, listed as Target = Release.
            Assert.Contains("Target = Release", BuildVariables("NotifierPrompted"));
        }

        [Fact]
        public void StartKeepsAnEqualsSignInAVariableValue()
        {
            AddProject("NotifierEquals", "", "action Compile");
            BuildServiceFixture.Server.AddProjectVariable(ManagementFixture.Login("admin", "admin"), "NotifierEquals", new ServerAPI.VariableDef("Target", "Debug", true));
            ServiceProxy service = Connect("admin");
            // Only the first equals sign separates the name from the value, so Target=Mode=Release
            // sets Target to Mode=Release.
            service.Start("NotifierEquals", new[] { "Target=Mode=Release" });
            Finished(service, "NotifierEquals");
            Assert.Contains("Target = Mode=Release", BuildVariables("NotifierEquals"));
        }

        [Fact]
        public void StopReachesTheBuildService()
        {
            // A build that must still be running when the two stop requests arrive.
            AddProject("NotifierStopped", "", "action Start", "wait 120");
            ServiceProxy service = Connect("admin");
            service.Start("NotifierStopped");
            // The first stop asks the build to stop, a second one terminates the build tool.
            service.Stop("NotifierStopped");
            // The pause gives the first stop request time to reach the build before the second one
            // is sent.
            Thread.Sleep(1500);
            service.Stop("NotifierStopped");
            Assert.Equal(ProjectStatus.Terminated, Finished(service, "NotifierStopped").Status);
        }

        [Fact]
        public void LastErrorIsTheFailedBuildsReason()
        {
            AddProject("NotifierFailed", "", "action Compile", "fail Tests broke");
            ServiceProxy service = Connect("admin");
            service.Start("NotifierFailed");
            Assert.Equal(ProjectStatus.Failure, Finished(service, "NotifierFailed").Status);
            // The last error is the text that follows fail in the build file.
            Assert.Equal("Tests broke", service.GetLastError("NotifierFailed"));
        }

        [Fact]
        public void TakingResponsibilityShowsTheUserAndComment()
        {
            AddProject("NotifierOwned", "", "fail Broken");
            ServiceProxy service = Connect("admin");
            service.Start("NotifierOwned");
            Assert.Equal(ProjectStatus.Failure, Finished(service, "NotifierOwned").Status);
            // Acting as admin; after a fresh Update the project shows the responsible user's
            // display name, Administrator, together with the comment.
            service.TakeResponsiblity("NotifierOwned", "on it");
            service.Update();
            Assert.Equal("Administrator", service.Projects["NotifierOwned"].ResponsibleUserName);
            Assert.Equal("on it", service.Projects["NotifierOwned"].ResponsibleUserComment);
        }

        [Fact]
        public void StatusWindowListsTheProjectsAndGroupsThem()
        {
            AddProject("NotifierGroupedA", "Alpha", "action Compile");
            AddProject("NotifierGroupedB", "Beta", "action Compile");
            ServiceProxy service = Connect("admin");
            // Grouping 0 puts every project under one group headed by the server URL, as the first
            // assertion checks.
            Settings.Default.CurrentGrouping = 0;
            using (var form = new FormStatus())
            {
                // The handler is called directly with the proxy instead of waiting for a
                // service-changed event.
                form.Handle_ServiceChanged(null, new ServiceChangedEventArgs(service));
                ListView list = form.Controls.OfType<ListView>().Single();
                Assert.Equal(new[] { WebSiteFixture.Url }, list.Groups.Cast<ListViewGroup>().Select(g => g.Header).ToArray());
                // Sub-item 1 holds the project name and sub-item 2 its status text.
                Assert.Contains(list.Items.Cast<ListViewItem>(), i => i.SubItems[1].Text == "NotifierGroupedA" && i.SubItems[2].Text == "Never Run");

                var groupBy = (ToolStripMenuItem)list.ContextMenuStrip.Items.Cast<ToolStripItem>().Single(i => i.Text == "Group By");
                // The Group By entry tagged 1 regroups the list by project group, so Alpha and
                // Beta each become a group with one project.
                groupBy.DropDownItems.Cast<ToolStripItem>().Single(i => (string)i.Tag == "1").PerformClick();
                var groups = list.Groups.Cast<ListViewGroup>().ToDictionary(g => g.Header, g => g.Items.Cast<ListViewItem>().Select(i => i.SubItems[1].Text).ToArray());
                Assert.Equal(new[] { "NotifierGroupedA" }, groups["Alpha"]);
                Assert.Equal(new[] { "NotifierGroupedB" }, groups["Beta"]);
            }
        }

        [Fact]
        public void FinishedBuildsRaiseThePopups()
        {
            AddProject("NotifierSucceeds", "", "action Compile");
            AddProject("NotifierBreaks", "", "fail Broken");
            ServiceProxy service = Connect("admin");
            Settings.Default.EnableVisualSuccessNotification = Settings.Default.EnableVisualFailureNotification = true;
            Settings.Default.NotificationTimeout = 1000;
            using (var form = new FormNotification())
            {
                // The form sees the projects once before the builds and again after both have
                // finished, so the second call finds the finished statuses.
                form.ServiceChanged(null, new ServiceChangedEventArgs(service));
                service.Start("NotifierSucceeds");
                service.Start("NotifierBreaks");
                Finished(service, "NotifierSucceeds");
                Finished(service, "NotifierBreaks");
                form.ServiceChanged(null, new ServiceChangedEventArgs(service));

                var popups = new System.Collections.Generic.HashSet<string>();
                // Pumps the WinForms message loop every 50 ms for up to 5 seconds, collecting the
                // titles of open forms that start with Notifier until both popups have been seen.
                for (Stopwatch watch = Stopwatch.StartNew(); popups.Count < 2 && watch.Elapsed < TimeSpan.FromSeconds(5); Thread.Sleep(50))
                {
                    Application.DoEvents();
                    popups.UnionWith(Application.OpenForms.Cast<Form>().Select(f => f.Text).Where(t => t.StartsWith("Notifier")));
                }
                // Sorted so that the order in which the popups opened does not matter.
                Assert.Equal(new[] { "NotifierBreaks - Failure", "NotifierSucceeds - Success" }, popups.OrderBy(t => t));
            }
        }

        [Fact]
        public void WebLinksAddressTheSitesPages()
        {
            // The Status link ignores the project name and points to Default.aspx; the other links
            // put the name into the query unchanged, so A+B stays A+B.
            Assert.Equal(WebSiteFixture.Url + "Default.aspx", WebSiteLinks.GetUrl(WebSiteFixture.Url, WebSiteLinks.Link.Status, null));
            Assert.Equal(WebSiteFixture.Url + "BuildLog.aspx?ProjectName=A+B&BuildID=Latest&Filter=Auto", WebSiteLinks.GetUrl(WebSiteFixture.Url, WebSiteLinks.Link.BuildLog, "A+B"));
            Assert.Equal(WebSiteFixture.Url + "ProjectHistory.aspx?ProjectName=A+B", WebSiteLinks.GetUrl(WebSiteFixture.Url, WebSiteLinks.Link.ProjectHistory, "A+B"));
            // Without logging in, the status page reports Not logged on.
            using (var client = new WebClient())
                Assert.Contains("Not logged on", client.DownloadString(WebSiteLinks.GetUrl(WebSiteFixture.Url, WebSiteLinks.Link.Status, null)));
        }
    }
}
