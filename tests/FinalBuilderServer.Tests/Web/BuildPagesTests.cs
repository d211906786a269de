/*
 * Runs scripted builds through the test build server and checks the site's log, metrics, queue,
 * feed and dashboard pages with Browser. Project writes a line script into the data folder and
 * registers it; Build starts it and polls Finished through WaitUntil. The Lazy Built makes the two
 * shared builds run once for all tests, since xUnit creates a class instance per test. Queue tests
 * suspend their project so started builds stay queued, and they resume it in finally. The
 * "Services" collection keeps these tests from running in parallel with the other tests in that
 * collection.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Text.RegularExpressions;
using System.Threading;
using SolviRia.FinalBuilderServer.Conditions;
using SolviRia.FinalBuilderServer.Engine;
using SolviRia.FinalBuilderServer.Management.Authentication;
using SolviRia.FinalBuilderServer.ServerAPI;
using Xunit;

namespace FinalBuilderServer.Tests.Web
{
    /// <summary>The build pages and feeds of the site, shown for builds run through the test services.</summary>
    [Collection("Services")]
    public class BuildPagesTests : IClassFixture<WebSiteFixture>
    {
        /// <summary>
        /// Same control-name prefix that Browser uses.
        /// </summary>
        private const string P = "ctl00$ContentPlaceHolderMain$";
        /// <summary>
        /// One admin session token for all server calls in this class.
        /// </summary>
        private static readonly string Token = ManagementFixture.Login("admin", "admin");

        /// <summary>A failed build with messages, unit tests and an ignored error; a successful private one with metrics.</summary>
        private static readonly Lazy<bool> Built = new Lazy<bool>(() =>
        {
            // PagesBroken is public and PagesMeasured is private (the second argument), which the
            // feed test depends on; the script lines yield the messages, tests and metric that the
            // assertions look for.
            Build("PagesBroken", true, "action Compile", "message Compiled 3 files", "action Test", "test Core Adds pass 5",
                "test Core Divides fail 7", "ignore Lint warnings", "fail Package broke");
            Build("PagesMeasured", false, "action Count", "metric Code_Size Lines 120", "metric Code_Size Files 7");
            return true;
        });

        public BuildPagesTests()
        {
            // Forcing the Lazy runs both builds once, on the first test; its default mode is
            // thread-safe, so concurrent first uses still build only once.
            Assert.True(Built.Value);
        }

        private static string Project(string name, bool publicView, params string[] lines)
        {
            // The script is rewritten on every run, replacing any earlier file.
            string file = Path.Combine(BuildServiceFixture.DataFolder, name + ".fbp7");
            File.WriteAllLines(file, lines);
            // publicView decides whether the project is visible without a token.
            BuildServiceFixture.Server.AddProject(Token, name, "", "Pages", file, false, publicView, 10, false, 0, "", "");
            return BuildServiceFixture.Server.GetProject(Token, name).ProjectID;
        }

        private static void Build(string name, bool publicView, params string[] lines)
        {
            Project(name, publicView, lines);
            BuildServiceFixture.Server.StartProject(Token, name, false);
            WaitUntil(() => Finished(name));
        }

        private static bool Finished(string name)
        {
            // The history check rules out the moment after a start before the build is running,
            // when IsRunning alone would read false.
            return BuildServiceFixture.Server.GetBuildHistory(name, false, 1, 1).Count > 0 && !BuildServiceFixture.Server.GetProject(Token, name).IsRunning;
        }

        /// <summary>
        /// Polls every 250 ms and fails the test once 30 seconds pass.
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

        private static BuildQueueItem[] Queued(string projectId)
        {
            // Filters the whole build queue down to one project's items.
            return BuildServiceFixture.Server.GetQueuedBuilds(new ClientAuthentication(Token)).Where(item => item.ProjectId == projectId).ToArray();
        }

        private static Browser Admin()
        {
            var browser = new Browser();
            browser.LogOn("admin", "admin");
            return browser;
        }

        private static string Text(string page)
        {
            // Replaces tags with spaces, decodes entities and collapses whitespace; for example
            // "<td>Total builds:</td><td>1</td>" becomes " Total builds: 1 ".
            return Regex.Replace(WebUtility.HtmlDecode(Regex.Replace(page, "<[^>]*>", " ")), "\\s+", " ");
        }

        [Fact]
        public void BuildLogShowsTheTreeTheErrorFilterTheStaticLogAndUnitTests()
        {
            var browser = Admin();
            string tree = browser.Get("BuildLog.aspx?ProjectName=PagesBroken&Tab=Log");
            Assert.Contains("Compile", tree);
            Assert.Contains("Lint warnings", tree);
            // The error filter shows the failed action but hides the ignored one.
            string errors = browser.Get("BuildLog.aspx?ProjectName=PagesBroken&Filter=Error&Tab=Log");
            Assert.Contains("Showing all actions with an error status", errors);
            Assert.Contains("Package broke", errors);
            Assert.DoesNotContain("Lint warnings", errors);

            // Sends the tab container's own postback; the returned page carries the form whose
            // button is pressed next.
            browser.Post("__EVENTTARGET", P + "TabContainerBuildLog", "__EVENTARGUMENT", "2");
            Assert.Contains("<tr id=\"msg3\"><td colspan=\"4\"><pre>Compiled 3 files</pre>", browser.Post(P + "ButtonLoadStaticLog", "Load Log"));

            string tests = browser.Get("BuildLog.aspx?ProjectName=PagesBroken&Tab=UnitTests");
            // The unit-test tab embeds a LoadUnitTests call; the group takes its second argument
            // without the leading slash, so it resolves against the site root, and decoding turns
            // &amp; into &.
            string failed = browser.Get(WebUtility.HtmlDecode(Regex.Match(tests, "LoadUnitTests\\('[^']*', '/([^']*resultFilter=false)'").Groups[1].Value));
            Assert.Contains("Divides", failed);
            Assert.DoesNotContain("Adds", failed);
        }

        [Fact]
        public void ExpandingAnActionInTheLogTreeShowsItsMessages()
        {
            var browser = Admin();
            // The up-level agent makes the site render the client-side tree script that the next
            // match relies on.
            browser.UserAgent = ProjectPagesTests.UpLevel;
            string tree = browser.Get("BuildLog.aspx?ProjectName=PagesBroken&Tab=Log");
            // Captures the three quoted arguments of the Compile node's TreeView_ToggleExpand
            // call; &#39; is how the markup writes each quote.
            Match compile = Regex.Match(tree, "TreeView_ToggleExpand \\(&#39;[^&]*&#39;,&#39;([^&]*)&#39;,&#39;([^&]*)&#39;,&#39;([^&]*)&#39;[^>]*><img alt=\"Expand [^\"]*>Compile&amp;lt;");
            // The callback parameter is the three captured values joined by "|" and ending in two
            // empty fields.
            string populated = browser.Post("__CALLBACKID", P + "DynamicLogControl$TreeViewBuildLog",
                "__CALLBACKPARAM", compile.Groups[1].Value + "|" + compile.Groups[2].Value + "|" + compile.Groups[3].Value + "||");
            Assert.Contains("Compiled 3 files", populated);
        }

        [Fact]
        public void DownloadLogShowsTheWholeLogOfTheBuild()
        {
            // Strips markup so the checks don't depend on how the log is laid out.
            string log = Text(Admin().Get("DownloadLog.aspx?ProjectName=PagesBroken"));
            Assert.Contains("Compile", log);
            Assert.Contains("Compiled 3 files", log);
            Assert.Contains("Lint warnings", log);
            Assert.Contains("Package broke", log);
        }

        [Fact]
        public void MetricsPageLinksTheGraphDataOfTheLoggedMetrics()
        {
            var browser = Admin();
            string page = browser.Get("Metrics.aspx?ProjectName=PagesMeasured");
            Assert.Contains("Code Size", page);
            // The page passes a relative Load.ashx address to escape(); the group extracts the one
            // for the Code_Size category.
            string data = browser.Get(Regex.Match(page, "escape\\('(amChart/Data/Load.ashx[^']*Category=Code_Size[^']*)'\\)").Groups[1].Value);
            // The Lines graph's first value is the 120 logged by the build script.
            Assert.Matches("title=\"Lines\"[^>]*><value xid=\"0\">120</value></graph>", data);
        }

        [Fact]
        public void QueuePageListsRemovesAndClearsQueuedBuilds()
        {
            string id = Project("PagesHeld", true, "action Compile");
            // Suspending for an hour keeps queued builds from starting; finally resumes the
            // project even when an assertion fails.
            BuildServiceFixture.Server.SuspendProject(Token, "PagesHeld", TimeSpan.FromHours(1), "holding the queue");
            try
            {
                BuildServiceFixture.Server.StartProject(Token, "PagesHeld", true);
                BuildServiceFixture.Server.StartProject(Token, "PagesHeld", true);
                var browser = Admin();
                string page = browser.Get("BuildQueue.aspx");
                Assert.Equal(2, Regex.Matches(page, "PagesHeld \\(Suspended\\)").Count);
                // Recorded before removal: once the first Remove link is used, this second item
                // should be the only one left.
                string second = Queued(id)[1].BuildQueueItemID.ToString();
                browser.Post("__EVENTTARGET", Regex.Match(page, "__doPostBack\\(&#39;([^&]*LinkButtonRemove)&#39;").Groups[1].Value);
                Assert.Equal(second, Queued(id).Single().BuildQueueItemID.ToString());
                // Reads the page returned by the removal postback, not the first page.
                browser.Post("__EVENTTARGET", Regex.Match(browser.Page, "__doPostBack\\(&#39;([^&]*)&#39;,&#39;&#39;\\)\">Clear the queue").Groups[1].Value);
                Assert.Empty(Queued(id));
                Assert.Contains("No builds are queued.", browser.Page);
            }
            finally
            {
                BuildServiceFixture.Server.ResumeProject(Token, "PagesHeld");
            }
        }

        [Fact]
        public void QueuePageRefreshShowsBuildsQueuedSinceItWasEmpty()
        {
            Project("PagesRefreshed", true, "action Compile");
            BuildServiceFixture.Server.SuspendProject(Token, "PagesRefreshed", TimeSpan.FromHours(1), "holding the queue");
            try
            {
                // Empties the queue first so the page starts with no builds, whatever other tests
                // queued.
                BuildServiceFixture.Server.ClearBuildQueue();
                var browser = Admin();
                Assert.Contains("No builds are queued.", browser.Get("BuildQueue.aspx"));
                BuildServiceFixture.Server.StartProject(Token, "PagesRefreshed", true);
                // An image button click posts its x and y coordinates; Form leaves image inputs
                // out, so they are added here.
                string page = browser.Post(P + "ImageButtonRefresh.x", "1", P + "ImageButtonRefresh.y", "1");
                Assert.Contains("PagesRefreshed (Suspended)", page);
                Assert.DoesNotContain("No builds are queued.", page);
            }
            finally
            {
                BuildServiceFixture.Server.ClearBuildQueue();
                BuildServiceFixture.Server.ResumeProject(Token, "PagesRefreshed");
            }
        }

        [Fact]
        public void ForceStartOnTheQueuePageStartsAWaitingBuild()
        {
            string blocker = Project("PagesBlocker", true, "wait 2");
            string waiting = Project("PagesWaiting", true, "action Compile");
            // The waiting project is queued while the blocker runs, with a queue delay of 60 that
            // the next wait reads back as 60 minutes.
            var condition = new ConcurrencyCondition { Active = true, Action = ConditionAction.Queue, Scope = ConditionScope.TriggersAndUsers, QueueDelay = 60 };
            condition.Projects.Add(blocker);
            BuildServiceFixture.Server.AddCondition(Token, "PagesWaiting", condition);
            BuildServiceFixture.Server.StartProject(Token, "PagesBlocker", false);
            BuildServiceFixture.Server.StartProject(Token, "PagesWaiting", true);
            // Waits until the condition has actually queued the build; after the blocker finishes,
            // that delay would still hold it past the 30-second timeout unless it is forced.
            WaitUntil(() => Queued(waiting).Single().Delay == TimeSpan.FromMinutes(60));
            WaitUntil(() => Finished("PagesBlocker"));
            var browser = Admin();
            string page = browser.Get("BuildQueue.aspx");
            // The lazy Singleline match takes the first Force Start link after the PagesWaiting
            // text.
            browser.Post("__EVENTTARGET", Regex.Match(page, "PagesWaiting.*?__doPostBack\\(&#39;([^&]*LinkButtonForceStart)&#39;", RegexOptions.Singleline).Groups[1].Value);
            WaitUntil(() => Finished("PagesWaiting"));
            Assert.Equal(ProjectStatus.Success, BuildServiceFixture.Server.GetProjectCollection(Token, new AllProjectsFilter())["PagesWaiting"].Status);
        }

        [Fact]
        public void RssFeedShowsAPrivateProjectOnlyWithAToken()
        {
            // Without a token, the feed for the private project falls back to the all-projects
            // feed, which lists only public projects.
            string anonymous = new Browser().Get("RSS.ashx?Project=PagesMeasured");
            Assert.Contains("<title>FinalBuilder Server - All Projects</title>", anonymous);
            Assert.Contains("<title>PagesBroken</title>", anonymous);
            Assert.DoesNotContain("<title>PagesMeasured</title>", anonymous);
            // With the token, the project's own feed is returned.
            string token = new Browser().Get("Rss.ashx?Project=PagesMeasured&Token=" + Uri.EscapeDataString(Token));
            Assert.Contains("<title>FinalBuilder Server - PagesMeasured</title>", token);
            Assert.Contains("<title>PagesMeasured</title>", token);
        }

        [Fact]
        public void DashboardShowsTheLastBuildsResultsAndStatistics()
        {
            string page = Admin().Get("Default.aspx");
            // Lazy .*? gaps let the project, status and statistics appear in this order anywhere
            // in the flattened text.
            Assert.Matches("PagesBroken \\[Idle\\].*?Status: Failed Unit tests: 1 passed, 1 failed.*?Total builds: 1 Successful: 0 Failed: 1", Text(page));
            Assert.Contains("ProjectFailureResponsibility.aspx?ProjectName=PagesBroken", page);
        }
    }
}
