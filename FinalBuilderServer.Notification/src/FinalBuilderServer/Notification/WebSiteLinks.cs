/*
 * Builds a build-server web page address for a project and opens it in the default browser. Open
 * URL-encodes the project name and passes it to GetUrl, which picks the page for the chosen Link.
 * Open then starts a shell process on that address, and on Unix it runs xdg-open with the quoted
 * URL instead.
 */
#region

using System;
using System.Diagnostics;
using System.Globalization;
using System.Web;

#endregion

namespace FinalBuilderServer.Notification {
    internal static class WebSiteLinks {
        internal static void Open(string serverUrl, Link link, string projectName) {
            // Encoding stops spaces or ampersands in the name from breaking the query string, e.g.
            // "A&B" becomes "A%26B".
            string escapedProjectName = HttpUtility.UrlEncode(projectName);
            string url = GetUrl(serverUrl, link, escapedProjectName);

            using (Process process = new Process()) {
                process.StartInfo = new ProcessStartInfo();
                process.StartInfo.UseShellExecute = true;
                process.StartInfo.FileName = url;
                // Mono cannot shell-execute a URL on Linux; xdg-open hands it to the default browser.
                if (Environment.OSVersion.Platform == PlatformID.Unix) {
                    process.StartInfo.FileName = "xdg-open";
                    process.StartInfo.Arguments = "\"" + url + "\"";
                }
                process.Start();
            }
        }

        internal static string GetUrl(string serverUrl, Link link, string escapedProjectName) {
            // A Link value with no case below leaves this empty, so the result is the server root
            // followed by a slash.
            string file = String.Empty;
            switch (link) {
                case Link.Status:
                    file = "Default.aspx";
                    break;
                case Link.BuildLog:
                    file = String.Format(CultureInfo.InvariantCulture, "BuildLog.aspx?ProjectName={0}&BuildID=Latest&Filter=Auto", escapedProjectName);
                    break;
                case Link.ProjectHistory:
                    file = String.Format(CultureInfo.InvariantCulture, "ProjectHistory.aspx?ProjectName={0}", escapedProjectName);
                    break;
            }

            return String.Format(CultureInfo.InvariantCulture, "{0}/{1}", serverUrl.TrimEnd('/'), file);
        }

        internal enum Link {
            Status,
            BuildLog,
            ProjectHistory,
        }
    }
}
