using System.IO;
using System.Threading;
using SolviRia.FinalBuilderServer.Mail.Notifications;
using SolviRia.FinalBuilderServer.Management.Authentication;
using SolviRia.FinalBuilderServer.Management.Remoting;
using SolviRia.FinalBuilderServer.Remoting;
using SolviRia.FinalBuilderServer.ServerAPI;
using Xunit;

namespace FinalBuilderServer.Tests.Services
{
    /// <summary>Mail, notifications and templates through IFBServerManager, into an SMTP sink.</summary>
    [Collection("Services")]
    public class MailServiceTests
    {
        /// <summary>
        /// Reads the fixture's static reference on each use.
        /// </summary>
        private static IFBServerManager Server
        {
            get { return BuildServiceFixture.Server; }
        }

        /// <summary>Points the mail options at the sink and gives admin an address.</summary>
        internal static string UseSink(SmtpSink sink)
        {
            string token = ManagementFixture.Login("admin", "admin");
            ServerOptions options = Server.GetServerOptions();
            options.Mail.SmtpHostname = "127.0.0.1";
            options.Mail.SmtpPort = sink.Port;
            options.Mail.Sender = "server@localhost";
            Server.UpdateServerOptions(token, options.Mail, null, null, null);
            // The display name and address set here appear in later messages, so Ada Admin shows
            // up in the edit and responsibility mails and the reminder goes to admin@localhost.
            ManagementFixture.Use<IUsersService>(s => s.UpdateUser(new ClientAuthentication(token), "admin", "admin", AuthenticationMethod.Standard, "Ada Admin", "admin@localhost", "", ""));
            return token;
        }

        internal static void AddProject(string token, string name)
        {
            Server.AddProject(token, name, "mailed", "Mail", "/tmp/" + name + ".fbp7", false, true, 10, false, 0, "", "");
        }

        /// <summary>Adds a project whose build tool file holds the one line, builds it at once and returns it as listed.</summary>
        private static ProjectDef Build(string token, string name, string line, NotificationType notifications)
        {
            string file = Path.Combine(BuildServiceFixture.DataFolder, name + ".fbp7");
            File.WriteAllLines(file, new[] { line });
            Server.AddProject(token, name, "", "Mail", file, false, true, 10, false, 0, "", "");
            // admin subscribes to the given notification types before the build starts, so the end
            // of the build is mailed.
            Server.AddProjectNotification(token, name, "admin", notifications);
            Server.StartProject(token, name, false);
            ProjectDef project = null;
            // Rereads the project every 100 ms, up to 300 times (about 30 seconds), while it is
            // missing, running or never run; on timeout the last read is returned as it stands.
            for (int i = 0; i < 300 && (project == null || project.IsRunning || project.Status == ProjectStatus.NeverRun); i++, Thread.Sleep(100))
                project = Server.GetProjectCollection(token, new AllProjectsFilter())[name];
            return project;
        }

        [Fact]
        public void SendsEmailThroughTheConfiguredServer()
        {
            using (var sink = new SmtpSink())
            {
                UseSink(sink);
                Server.SendEmail("Bob", "bob@localhost", "Hello Bob", "A plain message");
                Assert.NotNull(sink.WaitFor("bob@localhost", "Hello Bob", "A plain message"));
            }
        }

        [Fact]
        public void MailsAPasswordReminderToTheUsersAddress()
        {
            using (var sink = new SmtpSink())
            {
                UseSink(sink);
                string error;
                Assert.True(Server.SendPasswordReminder("admin", out error));
                // The reminder goes to the user's address, and its body contains the user's
                // current password.
                Assert.NotNull(sink.WaitFor("admin@localhost", "Password Reminder", "Password: admin"));
                // Returns false for a user that does not exist.
                Assert.False(Server.SendPasswordReminder("nobody", out error));
            }
        }

        [Fact]
        public void NotifiesSubscribersWithTheProjectOrElseTheGlobalTemplate()
        {
            using (var sink = new SmtpSink())
            {
                string token = UseSink(sink);
                AddProject(token, "Notified");
                Server.AddProjectNotification(token, "Notified", "admin", NotificationType.Success);
                // The update replaces Success with BuildEdit, so the project edit below triggers a
                // mail.
                Server.UpdateProjectNotification(token, "Notified", "admin", NotificationType.BuildEdit);
                // Placeholders are filled per message: %EditedBy% and %RecipientName% both become
                // Ada Admin, because admin both edits the project and receives the mail.
                Server.UpdateGlobalTemplate(token, "BuildEdit", "Global: %ProjectName% edited", "By %EditedBy% for %RecipientName%");

                Server.UpdateProject(token, "Notified", "Notified", "edited once", "Mail", "/tmp/Notified.fbp7", false, true, 10, false, 0, "", "", 0);
                Assert.NotNull(sink.WaitFor("Global: Notified edited", "By Ada Admin for Ada Admin"));

                // A project template takes precedence over the global one, so the second edit uses
                // it and %ProjectDescription% becomes the new description.
                Server.UpdateProjectNotificationTemplate(token, "Notified", "BuildEdit", "Project: %ProjectName%", "Now %ProjectDescription%");
                Server.UpdateProject(token, "Notified", "Notified", "edited twice", "Mail", "/tmp/Notified.fbp7", false, true, 10, false, 0, "", "", 0);
                Assert.NotNull(sink.WaitFor("Project: Notified", "Now edited twice"));
                // Resetting restores the built-in subject for BuildEdit.
                Server.ResetGlobalNotificationTemplate(token, "BuildEdit");
                Assert.Equal("%ProjectName% : Build edited.", Server.GetServerOptions().Notification.GetTemplate(NotificationType.BuildEdit).MessageSubject);
            }
        }

        [Fact]
        public void MailsSuccessAndFailureWithTheDefaultTemplatesFilled()
        {
            using (var sink = new SmtpSink())
            {
                string token = UseSink(sink);
                Build(token, "Passing", "action Compile", NotificationType.Success | NotificationType.Failure);
                Build(token, "Failing", "fail Compile", NotificationType.Success | NotificationType.Failure);

                // Both mails come from the default templates, and each must name its project and
                // status.
                string success = sink.WaitFor("Subject: Passing : Build Succeeded.", "Passing : The Build succeeded.");
                string failure = sink.WaitFor("Subject: Failing : Build failed.", "Failing : Build has failed.");
                // The Build ID is 36 hex digits and hyphens in GUID form, followed by a full stop.
                Assert.Matches(@"Build ID: [0-9a-f-]{36}\.", success);
                Assert.Matches(@"Build ID: [0-9a-f-]{36}\.", failure);
            }
        }

        [Fact]
        public void TakesSetsAndRemovesResponsibilityForAFailedProject()
        {
            using (var sink = new SmtpSink())
            {
                string token = UseSink(sink);
                // The build must end in Failure before any responsibility is set.
                Assert.Equal(ProjectStatus.Failure, Build(token, "Blamed", "fail Link", NotificationType.ResponsibleForBuild).Status);
                // bob is created so that responsibility can be moved to a second user.
                ManagementFixture.Use<IUsersService>(s => s.CreateUser(new ClientAuthentication(token), "bob", AuthenticationMethod.Standard, "Bob Builder", "bob@localhost", "", ""));

                Server.SetProjectResponsibility(token, "Blamed", "admin", "Looking into it");
                Assert.Equal("Looking into it", Server.GetProject(token, "Blamed").FailureResponsibility.Comment);
                // The possible responsibility mail carries the comment and the responsible user's
                // display name.
                Assert.NotNull(sink.WaitFor("Blamed : Possible Responsibility", "Reason For Failure: Looking into it", "Responsible: Ada Admin"));
                Server.SetProjectResponsibility(token, "Blamed", "bob", "Your change");
                Assert.Equal("bob", Server.GetCurrentProjectResponsibility("Blamed").Username);

                // After removal no responsibility is current, so the getter returns null.
                Server.RemoveCurrentProjectResponsibility(token, "Blamed");
                Assert.Null(Server.GetCurrentProjectResponsibility("Blamed"));
            }
        }
    }
}
