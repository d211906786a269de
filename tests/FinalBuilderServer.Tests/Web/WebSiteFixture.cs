/*
 * Builds a private copy of the web project's src folder under WebRun and rewrites the ports in
 * Web.config and the ports and site path in nginx.conf. It starts the Mono FastCGI server, waits
 * for its port, then starts nginx as a daemon and waits for its port. Every port is shifted by
 * ManagementFixture.PortOffset. Dispose stops nginx through its own stop command and kills the
 * FastCGI process.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Net.Sockets;
using System.Threading;

namespace FinalBuilderServer.Tests.Web
{
    /// <summary>
    /// Serves a copy of the web site (005) as the start script does, with Mono's FastCGI server on
    /// 59140 behind nginx on 59180, its Web.config pointed at the test services (59120, 59130).
    /// </summary>
    public class WebSiteFixture : IDisposable
    {
        public static readonly string Url = "http://127.0.0.1:" + (59180 + ManagementFixture.PortOffset) + "/";
        /// <summary>
        /// Relative to the current directory, so each test run works under its own output folder.
        /// </summary>
        private static readonly string Run = Path.GetFullPath("WebRun");
        private static readonly string Site = Path.Combine(Run, "Site");
        private readonly string _nginxConfig = Path.Combine(Run, "nginx.conf");
        private readonly Process _fastCgi;

        public WebSiteFixture()
        {
            // Climbs from the base directory until a folder holds the web project; trimming "/"
            // makes GetDirectoryName return the parent, as "/a/b/" would otherwise give "/a/b".
            string part = AppDomain.CurrentDomain.BaseDirectory;
            while (!Directory.Exists(Path.Combine(part, "SolviRia.FinalBuilderServer.Web")))
                part = Path.GetDirectoryName(part.TrimEnd('/'));
            part = Path.Combine(part, "SolviRia.FinalBuilderServer.Web");

            // Removing the old copy first lets Copy's File.Copy, which does not overwrite,
            // succeed.
            if (Directory.Exists(Run))
                Directory.Delete(Run, true);
            Copy(Path.Combine(part, "src"), Site);
            // Folder for the error log that Nginx passes with -e.
            Directory.CreateDirectory(Path.Combine(Run, "nginx"));
            string webConfig = Path.Combine(Site, "Web.config");
            File.WriteAllText(webConfig, File.ReadAllText(webConfig).Replace("59020", (59120 + ManagementFixture.PortOffset).ToString()).Replace("59030", (59130 + ManagementFixture.PortOffset).ToString()));
            File.WriteAllText(_nginxConfig, File.ReadAllText(Path.Combine(part, "nginx.conf"))
                .Replace("127.0.0.1:8080", "127.0.0.1:" + (59180 + ManagementFixture.PortOffset)).Replace("127.0.0.1:59040", "127.0.0.1:" + (59140 + ManagementFixture.PortOffset))
                .Replace("../SolviRia.FinalBuilderServer.Web/src", Site));

            // UseShellExecute false starts the executable directly in the run folder.
            _fastCgi = Process.Start(new ProcessStartInfo("fastcgi-mono-server4", "--applications=/:" + Site + " --socket=tcp:127.0.0.1:" + (59140 + ManagementFixture.PortOffset)) { UseShellExecute = false, WorkingDirectory = Run });
            // FastCGI must be listening before nginx starts passing requests to it.
            WaitFor(59140 + ManagementFixture.PortOffset);
            // As a daemon, nginx forks into the background, so the command returns and WaitForExit
            // in Nginx does not block.
            Nginx("-g \"daemon on;\"");
            WaitFor(59180 + ManagementFixture.PortOffset);
        }

        private void Nginx(string arguments)
        {
            // -p sets the prefix, -e the error log and -c the rewritten config; the stop command
            // must use the same ones to find the running master.
            using (Process nginx = Process.Start(new ProcessStartInfo("nginx", "-p " + Run + " -e " + Run + "/nginx/error.log -c " + _nginxConfig + " " + arguments) { UseShellExecute = false }))
                nginx.WaitForExit();
        }

        private static void Copy(string from, string to)
        {
            Directory.CreateDirectory(to);
            foreach (string file in Directory.GetFiles(from))
                File.Copy(file, Path.Combine(to, Path.GetFileName(file)));
            foreach (string folder in Directory.GetDirectories(from))
                Copy(folder, Path.Combine(to, Path.GetFileName(folder)));
        }

        private static void WaitFor(int port)
        {
            // 120 tries 500 ms apart allow about a minute.
            for (int i = 0; i < 120; i++)
            {
                try
                {
                    // A connection that succeeds means the port is listening; it is closed right
                    // away.
                    using (new TcpClient("127.0.0.1", port))
                        return;
                }
                catch (SocketException)
                {
                    Thread.Sleep(500);
                }
            }
            throw new InvalidOperationException("Nothing listens on port " + port + ".");
        }

        public void Dispose()
        {
            // Signals the running nginx through the same prefix and config it was started with.
            Nginx("-s stop");
            _fastCgi.Kill();
            _fastCgi.Dispose();
        }
    }
}
