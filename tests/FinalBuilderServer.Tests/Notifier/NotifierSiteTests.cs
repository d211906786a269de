using System.Linq;
using System.Net;
using System.Reflection;
using System.Windows.Forms;
using FinalBuilderServer.Notification;
using FinalBuilderServer.Notification.Configuration;
using FinalBuilderServer.Notification.Forms;
using FinalBuilderServer.Notification.Service;
using FinalBuilderServer.Tests.Web;
using Xunit;
using ContextMenu = FinalBuilderServer.Notification.Forms.Menu.ContextMenu;
using Settings = SolviRia.FinalBuilderServer.Notification.Properties.Settings;

namespace FinalBuilderServer.Tests.Notifier
{
    /// <summary>The tray notifier's jobs against the served site, through its own client classes.</summary>
    [Collection("Services")]
    public class NotifierSiteTests : IClassFixture<WebSiteFixture>, IClassFixture<DisplayFixture>
    {
        private static ServiceProxy Connect(string password)
        {
            var server = new ServerDescription(WebSiteFixture.Url, "admin", password, "Test", false);
            Settings.Default.Servers = new[] { server };
            var service = new ServiceProxy(server);
            service.Update();
            return service;
        }

        private static void AddProject(string name, string group)
        {
            BuildServiceFixture.Server.AddProject(ManagementFixture.Login("admin", "admin"), name, "", group, "/tmp/" + name + ".fbp7", false, true, 10, false, 0, "", "");
        }

        [Fact]
        public void WrongPasswordFaultsTheServerWithTheSitesMessage()
        {
            ServiceProxy service = Connect("wrong");
            Assert.True(service.IsFaulted);
            Assert.Equal("Server was unable to process request. ---> Incorrect user name and/or password", service.Fault.Message);
        }

        [Fact]
        public void MenuListsTheSitesProjects()
        {
            AddProject("NotifierListed", "");
            ServiceProxy service = Connect("admin");
            Assert.Equal(ProjectStatus.NeverRun, service.Projects["NotifierListed"].Status);
            using (var menu = new ContextMenu())
            {
                menu.Update(service);
                var item = menu.Items.OfType<ToolStripMenuItem>().Single(i => i.Text == "NotifierListed");
                Assert.Equal(new[] { "Show Last Error", "Start Project", "Stop Project", "View Project Log", "View Project History" },
                    item.DropDownItems.OfType<ToolStripMenuItem>().Select(i => i.Text).ToArray());
            }
        }

        [Fact]
        public void StartReachesTheBuildService()
        {
            AddProject("NotifierStarted", "");
            Connect("admin").Start("NotifierStarted");
            Assert.NotEqual(SolviRia.FinalBuilderServer.ServerAPI.ProjectStatus.NeverRun, BuildServiceFixture.Server.GetProject(ManagementFixture.Login("admin", "admin"), "NotifierStarted").Status);
        }

        [Fact]
        public void TakingResponsibilityShowsTheUserAndComment()
        {
            AddProject("NotifierOwned", "");
            ServiceProxy service = Connect("admin");
            service.TakeResponsiblity("NotifierOwned", "on it");
            service.Update();
            Assert.Equal("Administrator", service.Projects["NotifierOwned"].ResponsibleUserName);
            Assert.Equal("on it", service.Projects["NotifierOwned"].ResponsibleUserComment);
        }

        [Fact]
        public void StatusWindowListsTheProjectsAndGroupsThem()
        {
            AddProject("NotifierGroupedA", "Alpha");
            AddProject("NotifierGroupedB", "Beta");
            ServiceProxy service = Connect("admin");
            Settings.Default.CurrentGrouping = 0;
            using (var form = new FormStatus())
            {
                form.Handle_ServiceChanged(null, new ServiceChangedEventArgs(service));
                ListView list = form.Controls.OfType<ListView>().Single();
                Assert.Equal(new[] { WebSiteFixture.Url }, list.Groups.Cast<ListViewGroup>().Select(g => g.Header).ToArray());
                Assert.Contains(list.Items.Cast<ListViewItem>(), i => i.SubItems[1].Text == "NotifierGroupedA" && i.SubItems[2].Text == "Never Run");

                var groupBy = (ToolStripMenuItem)list.ContextMenuStrip.Items.Cast<ToolStripItem>().Single(i => i.Text == "Group By");
                groupBy.DropDownItems.Cast<ToolStripItem>().Single(i => (string)i.Tag == "1").PerformClick();
                var groups = list.Groups.Cast<ListViewGroup>().ToDictionary(g => g.Header, g => g.Items.Cast<ListViewItem>().Select(i => i.SubItems[1].Text).ToArray());
                Assert.Equal(new[] { "NotifierGroupedA" }, groups["Alpha"]);
                Assert.Equal(new[] { "NotifierGroupedB" }, groups["Beta"]);
            }
        }

        [Fact]
        public void WebLinksAddressTheSitesPages()
        {
            Assert.Equal(WebSiteFixture.Url + "Default.aspx", WebSiteLinks.GetUrl(WebSiteFixture.Url, WebSiteLinks.Link.Status, null));
            Assert.Equal(WebSiteFixture.Url + "BuildLog.aspx?ProjectName=A+B&BuildID=Latest&Filter=Auto", WebSiteLinks.GetUrl(WebSiteFixture.Url, WebSiteLinks.Link.BuildLog, "A+B"));
            Assert.Equal(WebSiteFixture.Url + "ProjectHistory.aspx?ProjectName=A+B", WebSiteLinks.GetUrl(WebSiteFixture.Url, WebSiteLinks.Link.ProjectHistory, "A+B"));
            using (var client = new WebClient())
                Assert.Contains("Not logged on", client.DownloadString(WebSiteLinks.GetUrl(WebSiteFixture.Url, WebSiteLinks.Link.Status, null)));
        }
    }
}
