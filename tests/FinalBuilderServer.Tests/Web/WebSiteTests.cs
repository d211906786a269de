/*
 * Drives the served web site over HTTP the way a browser does, with one cookie container per test
 * instance so that a logon carries over to later requests. Get and PostBack both go through Send,
 * which stores the final address and the page text. PostBack rebuilds its form from that stored
 * page, so it must follow an earlier request on the same instance. Projects are added directly
 * through the build server API, and the tests check what the pages render. One test stops the
 * services and restarts them in a finally block, so that later tests in the shared collection
 * still find them running.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;
using SolviRia.FinalBuilderServer.ServerAPI;
using Xunit;

namespace FinalBuilderServer.Tests.Web
{
    /// <summary>The served site as a browser uses it: log on, dashboard, start a project, log off.</summary>
    [Collection("Services")]
    public class WebSiteTests : IClassFixture<WebSiteFixture>
    {
        /// <summary>
        /// Injected from the shared "Services" collection and used only to stop and restart the
        /// services.
        /// </summary>
        private readonly BuildServiceFixture _services;
        private readonly CookieContainer _cookies = new CookieContainer();
        /// <summary>
        /// _page and _uri hold the last response; PostBack reads both, so their values change after
        /// every request.
        /// </summary>
        private string _page;
        private Uri _uri;

        public WebSiteTests(BuildServiceFixture services)
        {
            _services = services;
        }

        private string Get(string path)
        {
            return Send(new Uri(new Uri(WebSiteFixture.Url), path), null);
        }

        /// <summary>Posts the current page's form back with its hidden fields and the named ones.</summary>
        private string PostBack(params string[] fields)
        {
            // Only matches hidden inputs whose attributes appear in the order name, id, value.
            // ToDictionary throws if two inputs share a name.
            var values = Regex.Matches(_page, "<input type=\"hidden\" name=\"([^\"]+)\" id=\"[^\"]*\" value=\"([^\"]*)\"")
                .Cast<Match>().ToDictionary(m => m.Groups[1].Value, m => WebUtility.HtmlDecode(m.Groups[2].Value));
            // Fields come as name/value pairs, so an odd count throws on the last name. For
            // example, ("a","1","b","2") sets a=1 and b=2, replacing any hidden values with those
            // names.
            for (int i = 0; i < fields.Length; i += 2)
                values[fields[i]] = fields[i + 1];
            // Only the values are URL-encoded, so names such as ctl00$... are sent with their $ as
            // is. The form posts back to the address the current page came from.
            return Send(_uri, string.Join("&", values.Select(v => v.Key + "=" + WebUtility.UrlEncode(v.Value))));
        }

        private string Send(Uri uri, string form)
        {
            var request = (HttpWebRequest)WebRequest.Create(uri);
            request.CookieContainer = _cookies;
            if (form != null)
            {
                request.Method = "POST";
                request.ContentType = "application/x-www-form-urlencoded";
                using (var body = request.GetRequestStream())
                    body.Write(Encoding.UTF8.GetBytes(form), 0, Encoding.UTF8.GetByteCount(form));
            }
            using (var response = (HttpWebResponse)request.GetResponse())
            using (var reader = new StreamReader(response.GetResponseStream()))
            {
                // ResponseUri is the address after any redirects; the tests assert on it to see
                // where a request landed.
                _uri = response.ResponseUri;
                return _page = reader.ReadToEnd();
            }
        }

        private string LogOn(string password)
        {
            Get("Login.aspx");
            // Shared prefix of the login control's field names.
            const string login = "ctl00$ContentPlaceHolderMain$LoginControl$";
            return PostBack(login + "UserName", "admin", login + "Password", password, login + "LoginButton", "Log In");
        }

        private static void AddProject(string name)
        {
            // Each call logs on as admin to get a token, then adds the project to the "Web" group.
            BuildServiceFixture.Server.AddProject(ManagementFixture.Login("admin", "admin"), name, "", "Web", "/tmp/" + name + ".fbp7", false, true, 10, false, 0, "", "");
        }

        [Fact]
        public void WrongPasswordShowsTheLoginFailureText()
        {
            string page = LogOn("wrong");
            Assert.EndsWith("/Login.aspx", _uri.AbsolutePath);
            Assert.Contains("Incorrect user name and/or password", page);
        }

        [Fact]
        public void DashboardListsTheBuildServicesProjectsWithTheirStatus()
        {
            AddProject("WebListed");
            string page = LogOn("admin");
            Assert.EndsWith("/Default.aspx", _uri.AbsolutePath);
            Assert.Contains("Log Off", page);
            Assert.Contains("WebListed", page);
            Assert.Contains("Never run", page);
        }

        [Fact]
        public void DashboardGroupedByGroupShowsProjectsWithoutAGroupUnderNoGroup()
        {
            string token = ManagementFixture.Login("admin", "admin");
            // One project has an empty group and the next has a null group, so the "No Group"
            // heading must cover both cases.
            BuildServiceFixture.Server.AddProject(token, "WebEmptyGroup", "", "", "/tmp/WebEmptyGroup.fbp7", false, true, 10, false, 0, "", "");
            BuildServiceFixture.Server.AddProject(token, "WebNullGroup", "", null, "/tmp/WebNullGroup.fbp7", false, true, 10, false, 0, "", "");
            Get("Default.aspx");
            // Setting __EVENTTARGET to the drop-down makes the post act as that control's change
            // event.
            string page = PostBack("ctl00$ContentPlaceHolderMain$DropDownListGroupBy", "GroupName", "__EVENTTARGET", "ctl00$ContentPlaceHolderMain$DropDownListGroupBy");
            Assert.Contains(">No Group</a>", page);
            Assert.Contains("WebEmptyGroup", page);
            Assert.Contains("WebNullGroup", page);
        }

        [Fact]
        public void DashboardStartLinkStartsTheProject()
        {
            AddProject("WebStarted");
            string page = LogOn("admin");
            // The same address without the session's key, as another site would send it, starts nothing.
            Assert.Contains("The user is not authorized to perform this operation.", Get("Default.aspx?StartProject=WebStarted"));
            // The status is still NeverRun, which confirms that the request without a key started
            // nothing.
            Assert.Equal(ProjectStatus.NeverRun, BuildServiceFixture.Server.GetProject(ManagementFixture.Login("admin", "admin"), "WebStarted").Status);
            // The link in the HTML escapes its ampersand as &amp;, so it is decoded before the
            // request.
            string link = Regex.Match(page, "href=\"(Default.aspx\\?StartProject=WebStarted&amp;Key=\\w+)\"").Groups[1].Value;
            Get(WebUtility.HtmlDecode(link));
            Assert.EndsWith("/Default.aspx", _uri.AbsolutePath);
            ProjectDef project = BuildServiceFixture.Server.GetProject(ManagementFixture.Login("admin", "admin"), "WebStarted");
            Assert.NotEqual(ProjectStatus.NeverRun, project.Status);
        }

        [Fact]
        public void LoggingOffLeavesTheDashboardAnonymous()
        {
            string page = LogOn("admin");
            // In the page, the postback target is quoted with &#39;, so [^&]+ stops at the closing
            // quote.
            string target = Regex.Match(page, "__doPostBack\\(&#39;(ctl00\\$LoginStatus1\\$[^&]+)&#39;").Groups[1].Value;
            PostBack("__EVENTTARGET", target);
            Assert.Contains("Not logged on", Get("Default.aspx"));
        }

        [Fact]
        public void UnreachableBuildServiceShowsTheCommunicationsErrorPage()
        {
            _services.Stop();
            try
            {
                // Send throws on error statuses, so this assertion only runs if the error page
                // comes back with a success status.
                Assert.Contains("The build server is not available.", Get("Default.aspx"));
                Assert.EndsWith("/Default.aspx", _uri.AbsolutePath);
            }
            finally
            {
                _services.Start();
            }
        }
    }
}
