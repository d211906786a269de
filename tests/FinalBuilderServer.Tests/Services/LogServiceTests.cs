/*
 * Tests read the server's text logs back through the remoting interface of the running build
 * service. The newest application log must hold the engine's startup entry, and a project update
 * must leave exactly one entry in that project's single log file. Debug entries must reach the
 * application log only while diagnostic logging is on. All tests share the service held by
 * BuildServiceFixture, so any option a test changes stays changed for later tests until it is
 * switched back.
 */
using System;
using System.Linq;
using SolviRia.FinalBuilderServer.Logging;
using SolviRia.FinalBuilderServer.Remoting;
using SolviRia.FinalBuilderServer.ServerAPI;
using Xunit;

namespace FinalBuilderServer.Tests.Services
{
    /// <summary>The application and project text logs, read back through IFBServerManager.</summary>
    [Collection("Services")]
    public class LogServiceTests
    {
        private static IFBServerManager Server
        {
            get { return BuildServiceFixture.Server; }
        }

        /// <summary>
        /// Reads the first name GetApplicationLogFileNames returns, asking for every entry from
        /// offset 0 with int.MaxValue as the count; First throws if no log file is listed.
        /// </summary>
        private static LogEntry[] ApplicationLog()
        {
            string newest = Server.GetApplicationLogFileNames().First();
            return Server.GetApplicationLogEntries(newest, 0, int.MaxValue);
        }

        [Fact]
        public void ListsAndReadsTheApplicationLog()
        {
            Assert.Contains(ApplicationLog(), e => e.Source == "Engine" && e.Message == "FinalBuilder Server starting" && e.Importance == LogEntryImportance.Information);
        }

        [Fact]
        public void ListsAndReadsAProjectsLog()
        {
            string token = ManagementFixture.Login("admin", "admin");
            MailServiceTests.AddProject(token, "ProjectLogged");
            Server.UpdateProject(token, "ProjectLogged", "ProjectLogged", "changed", "Mail", "/tmp/ProjectLogged.fbp7", false, true, 10, false, 0, "", "", 0);

            string file = Server.GetProjectLogFileNames(token, "ProjectLogged").Single();
            LogEntry entry = Server.GetProjectLogMessages(token, "ProjectLogged", file, 0, 10).Single();
            Assert.StartsWith("Project has been updated by", entry.Message);
        }

        [Fact]
        public void WritesDebugMessagesOnlyWithDiagnosticLogging()
        {
            string token = ManagementFixture.Login("admin", "admin");
            ServerOptions options = Server.GetServerOptions();
            // A caller who may not see the application log does not switch it.
            options.Global.Enable_Diagnostic_Logging = true;
            // ThrowsAny passes on any exception type, so the check does not depend on which
            // exception the service raises for an empty token; the read that follows shows the
            // flag was not stored.
            Assert.ThrowsAny<Exception>(() => Server.UpdateServerOptions(string.Empty, null, null, null, options.Global));
            Assert.False(Server.GetServerOptions().Global.Enable_Diagnostic_Logging);
            foreach (string name in new[] { "Quiet", "Diagnosed" })
            {
                MailServiceTests.AddProject(token, name);
                // The flag is set before each start: Quiet starts with diagnostic logging off and
                // Diagnosed with it on, so only the second start should write its debug line.
                options.Global.Enable_Diagnostic_Logging = name == "Diagnosed";
                Server.UpdateServerOptions(token, null, null, null, options.Global);
                Server.StartProject(token, name, false);
            }

            // Each call reads the whole application log again and looks for the exact debug text
            // the service writes when it adds a project's thread.
            Func<string, bool> logged = name => ApplicationLog().Any(e => e.Importance == LogEntryImportance.Debug && e.Message == "<+> Adding thread to collection: " + name);
            Assert.True(logged("Diagnosed"));
            Assert.False(logged("Quiet"));
            // Switches diagnostic logging back off because the option is shared by every later
            // test on the service; a failed assertion above skips this reset.
            options.Global.Enable_Diagnostic_Logging = false;
            Server.UpdateServerOptions(token, null, null, null, options.Global);
        }
    }
}
