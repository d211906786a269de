/*
 * Exercises project administration on the build service's server manager. Each test logs in
 * through the management service for a token, adds a project with the Add helper and then reads
 * the project back to check the result. The tests share the running services through the Services
 * collection, so each test uses its own project names to keep them apart. The restart test stops
 * and starts the shared fixture, then reads the static Server again.
 */
using System.Linq;
using SolviRia.FinalBuilderServer.ServerAPI;
using SolviRia.FinalBuilderServer.ServerAPI.Exceptions;
using Xunit;

namespace FinalBuilderServer.Tests.Engine
{
    /// <summary>Projects, variables and options through IFBServerManager on the running build service.</summary>
    [Collection("Services")]
    public class ProjectServiceTests
    {
        /// <summary>
        /// Kept so a test can restart the services; one instance is shared by every class in the
        /// Services collection.
        /// </summary>
        private readonly BuildServiceFixture _services;

        public ProjectServiceTests(BuildServiceFixture services)
        {
            _services = services;
        }

        /// <summary>
        /// Logs in again on each read, so every test and the check after the restart each use a
        /// fresh token.
        /// </summary>
        private static string Token
        {
            get { return ManagementFixture.Login("admin", "admin"); }
        }

        private static void Add(string token, string name)
        {
            // Every argument but the name is fixed: the group is Group A and the file path comes
            // from the name, so Alpha gives /tmp/Alpha.fbp7.
            BuildServiceFixture.Server.AddProject(token, name, "first", "Group A", "/tmp/" + name + ".fbp7", false, true, 10, false, 0, "", "");
        }

        [Fact]
        public void AddsListsUpdatesClonesAndDeletesProjects()
        {
            string token = Token;
            var server = BuildServiceFixture.Server;
            Add(token, "Alpha");
            Assert.Contains("Alpha", server.GetProjectCollection(token, new AllProjectsFilter()).Select(p => p.Name));

            // Renaming moves the project, so afterwards only Beta resolves and a lookup by the old
            // name must throw.
            server.UpdateProject(token, "Alpha", "Beta", "second", "Group B", "/tmp/Beta.fbp7", false, true, 10, false, 0, "", "", 0);
            ProjectDef beta = server.GetProject(token, "Beta");
            Assert.Equal("second", beta.Description);
            Assert.Throws<ProjectNotFoundException>(() => server.GetProject(token, "Alpha"));

            // The clone takes the group set by the update, which the next assertion checks.
            server.CloneProject(token, "Beta", "Gamma", ProjectCloneOptions.CloneVariables);
            Assert.Equal("Group B", server.GetProject(token, "Gamma").Group);

            server.DeleteProject(token, "Gamma");
            Assert.Throws<ProjectNotFoundException>(() => server.GetProject(token, "Gamma"));
        }

        [Fact]
        public void AddsAndUpdatesVariables()
        {
            string token = Token;
            var server = BuildServiceFixture.Server;
            Add(token, "Vars");
            server.AddProjectVariable(token, "Vars", new VariableDef("Target", "Debug", true));
            server.UpdateProjectVariable(token, "Vars", new VariableDef("Target", "Release", true));
            Assert.Equal("Release", server.GetProject(token, "Vars").VariablesToSet.Single(v => v.Name == "Target").Value);
        }

        [Fact]
        public void SavesOptionsAndProjectsAcrossARestart()
        {
            string token = Token;
            var server = BuildServiceFixture.Server;
            Add(token, "Kept");
            ServerOptions options = server.GetServerOptions();
            options.Mail.SmtpHostname = "127.0.0.1";
            options.Appearance.Message = "Hello builders";
            server.UpdateServerOptions(token, options.Mail, options.Appearance, null, null);

            _services.Stop();
            _services.Start();

            // Read again from the fixture after the restart instead of reusing the reference taken
            // before it.
            server = BuildServiceFixture.Server;
            Assert.Equal("Hello builders", server.GetServerOptions().Appearance.Message);
            Assert.Equal("127.0.0.1", server.GetServerOptions().Mail.SmtpHostname);
            // Uses a fresh login rather than the token obtained before the restart.
            Assert.NotNull(server.GetProject(Token, "Kept"));
        }
    }
}
