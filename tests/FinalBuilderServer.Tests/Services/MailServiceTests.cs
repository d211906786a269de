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
            ManagementFixture.Use<IUsersService>(s => s.UpdateUser(new ClientAuthentication(token), "admin", "admin", AuthenticationMethod.Standard, "Ada Admin", "admin@localhost", "", ""));
            return token;
        }

        internal static void AddProject(string token, string name)
        {
            Server.AddProject(token, name, "mailed", "Mail", "/tmp/" + name + ".fbp7", false, true, 10, false, 0, "", "");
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
                Assert.NotNull(sink.WaitFor("admin@localhost", "Password Reminder", "Password: admin"));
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
                Server.UpdateProjectNotification(token, "Notified", "admin", NotificationType.BuildEdit);
                Server.UpdateGlobalTemplate(token, "BuildEdit", "Global: %ProjectName% edited", "By %EditedBy% for %RecipientName%");

                Server.UpdateProject(token, "Notified", "Notified", "edited once", "Mail", "/tmp/Notified.fbp7", false, true, 10, false, 0, "", "", 0);
                Assert.NotNull(sink.WaitFor("Global: Notified edited", "By Ada Admin for Ada Admin"));

                Server.UpdateProjectNotificationTemplate(token, "Notified", "BuildEdit", "Project: %ProjectName%", "Now %ProjectDescription%");
                Server.UpdateProject(token, "Notified", "Notified", "edited twice", "Mail", "/tmp/Notified.fbp7", false, true, 10, false, 0, "", "", 0);
                Assert.NotNull(sink.WaitFor("Project: Notified", "Now edited twice"));
                Server.ResetGlobalNotificationTemplate(token, "BuildEdit");
                Assert.Equal("%ProjectName% : Build edited.", Server.GetServerOptions().Notification.GetTemplate(NotificationType.BuildEdit).MessageSubject);
            }
        }
    }
}
