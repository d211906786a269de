using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Text.RegularExpressions;
using FinalBuilderServer.Tests.Services;
using SolviRia.FinalBuilderServer.Management;
using SolviRia.FinalBuilderServer.Management.Authentication;
using SolviRia.FinalBuilderServer.Management.Licensing;
using SolviRia.FinalBuilderServer.Management.Profiles;
using SolviRia.FinalBuilderServer.Management.Remoting;
using SolviRia.FinalBuilderServer.Management.Roles;
using SolviRia.FinalBuilderServer.Management.Users;
using SolviRia.FinalBuilderServer.ServerAPI;
using Xunit;

namespace FinalBuilderServer.Tests.Web
{
    /// <summary>The administration pages as the default user works them, checked against the services.</summary>
    [Collection("Services")]
    public class AdministrationTests : IClassFixture<WebSiteFixture>
    {
        /// <summary>
        /// Every server control on these pages sits inside the master page's content placeholder,
        /// so each posted field name must carry this prefix or the page ignores it.
        /// </summary>
        private const string P = "ctl00$ContentPlaceHolderMain$";

        /// <summary>
        /// This logs on again on every read, so it depends on "admin" still having the password
        /// "admin". Tests that change that password put it back in their finally block.
        /// </summary>
        private static string Token
        {
            get { return ManagementFixture.Login("admin", "admin"); }
        }

        private static Browser Admin()
        {
            var browser = new Browser();
            browser.LogOn("admin", "admin");
            return browser;
        }

        /// <summary>The radio button field that allows (or denies) a permission on RoleEdit.</summary>
        private static string[] SetPermission(Browser browser, Permission permission, bool allow)
        {
            // The hidden field in each permission row holds the permission's name, and the row's
            // radio group shares its name prefix. Swapping the suffix gives the group to post.
            // First throws if the page has no row for the permission.
            string hidden = browser.Form().First(f => f.Key.EndsWith("$HiddenFieldPermission") && f.Value == permission.ToString()).Key;
            return new[] { hidden.Replace("$HiddenFieldPermission", "$Permission"), allow ? "RadioButtonAllow" : "RadioButtonDisallow" };
        }

        private static bool MayDo(string user, Permission permission)
        {
            return ManagementMain.Engine.Authorization.UserHasPermission(user, permission, null, null);
        }

        [Fact]
        public void AddedUserGetsARoleAndStaysInactiveUnderTheTrial()
        {
            Browser admin = Admin();
            admin.Get("Users.aspx");
            admin.Get(Regex.Match(admin.Page, "href=\"(UserEdit.aspx\\?Add=true)\"").Groups[1].Value);
            Assert.Contains("No further user can be active", admin.Page);
            // Posting with the add-role link as event target carries the typed fields along while
            // the role page is visited.
            admin.Post(P + "TextBoxUsername", "webuser", P + "TextBoxName", "Web User", P + "TextBoxEmail", "web@localhost", "__EVENTTARGET", P + "slbAddRole");
            Assert.EndsWith("/UserRoleEdit.aspx", admin.Uri.AbsolutePath);
            admin.Post(P + "cmbRoles", "BuildMaster", P + "ButtonSave", "OK");
            Assert.Contains("<td>BuildMaster</td>", admin.Page);
            admin.Post(P + "txtNewPassword", "webpw", P + "txtRepeatPassword", "webpw", P + "ButtonSave", "Save");

            Assert.EndsWith("/Users.aspx", admin.Uri.AbsolutePath);
            Assert.Contains("Standard, BuildMaster", admin.Page);
            User user = null;
            ManagementFixture.Use<IUsersService>(s => user = s.GetUser("webuser"));
            Assert.Equal("Web User", user.FullName);
            Assert.False(user.IsActive);
            // The role grants this permission even though the account is inactive.
            Assert.True(MayDo("webuser", Permission.CreateProjects));
            Assert.Contains("Incorrect user name and/or password", new Browser().LogOn("webuser", "webpw"));
        }

        [Fact]
        public void EmptyRequiredNameShowsItsValidationMessage()
        {
            Browser admin = Admin();
            admin.Get("UserEdit.aspx?Add=true");
            // The name field is left out on purpose. The page must stay on UserEdit and must not
            // create the user.
            admin.Post(P + "TextBoxUsername", "nameless", P + "TextBoxEmail", "n@localhost", P + "txtNewPassword", "pw", P + "txtRepeatPassword", "pw", P + "ButtonSave", "Save");
            Assert.EndsWith("/UserEdit.aspx", admin.Uri.AbsolutePath);
            Assert.Matches("RequiredFieldValidatorName\" style=\"color:Red;\">A name is required.", admin.Page);
            ManagementFixture.Use<IUsersService>(s => Assert.False(s.Exists("nameless")));
        }

        [Fact]
        public void UsersPageEditsAndDeletesAUser()
        {
            ManagementFixture.Use<IUsersService>(s => s.CreateUser(new ClientAuthentication(Token), "edited", AuthenticationMethod.Standard, "Old Name", "e@localhost", "", ""));
            Browser admin = Admin();
            admin.Get("Users.aspx");
            // This captures the naming prefix of the grid row whose user name cell reads "edited".
            // The edit and delete buttons of that row share the prefix.
            string row = Regex.Match(admin.Page, "name=\"([^\"]+)\\$ImageButtonEdit\"[^<]*</td><td>edited<").Groups[1].Value;
            // An image button counts as clicked when its .x and .y coordinates are posted. The
            // values themselves do not matter.
            admin.Post(row + "$ImageButtonEdit.x", "1", row + "$ImageButtonEdit.y", "1");
            Assert.EndsWith("/UserEdit.aspx", admin.Uri.AbsolutePath);
            admin.Post(P + "TextBoxName", "New Name", P + "ButtonSave", "Save");
            Assert.Contains("New Name", admin.Page);

            // This reuses the row prefix, so the user must still be in the same grid row after the
            // save.
            admin.Post(row + "$ImageButtonDelete.x", "1", row + "$ImageButtonDelete.y", "1");
            Assert.DoesNotContain("New Name", admin.Page);
            ManagementFixture.Use<IUsersService>(s => Assert.False(s.Exists("edited")));
        }

        [Fact]
        public void RolePermissionsDecideWhatItsUsersMayDo()
        {
            Browser admin = Admin();
            admin.Get("RoleEdit.aspx");
            // The new role's name, save button and both permission choices go in one request.
            admin.Post(new[] { P + "TextBoxName", "Starters", P + "ButtonSave", "Save" }
                .Concat(SetPermission(admin, Permission.ViewProjects, true)).Concat(SetPermission(admin, Permission.StartProjects, true)).ToArray());
            Assert.EndsWith("/Roles.aspx", admin.Uri.AbsolutePath);
            Assert.Contains("Starters", admin.Page);
            ManagementFixture.Use<IUsersService>(s =>
            {
                s.CreateUser(new ClientAuthentication(Token), "starter", AuthenticationMethod.Standard, "Starter", "s@localhost", "", "");
                s.SetRoles(new ClientAuthentication(Token), "starter", new[] { new RoleForServers("Starters") });
            });
            Assert.True(MayDo("starter", Permission.StartProjects));

            admin.Get("RoleEdit.aspx?Role=Starters");
            admin.Post(SetPermission(admin, Permission.StartProjects, false).Concat(new[] { P + "ButtonSave", "Save" }).ToArray());
            Assert.False(MayDo("starter", Permission.StartProjects));
            // Only StartProjects was changed, so ViewProjects must survive the second save.
            Assert.True(MayDo("starter", Permission.ViewProjects));
        }

        [Fact]
        public void UnsignedLicenseIsRefusedAndTheTrialBannerStays()
        {
            // The Signature element is not a real signature, so the upload must be rejected and no
            // user licence counted.
            const string license = "<Licenses><License Product=\"FinalBuilder Server\" Version=\"7\"><Quantity>5</Quantity><ExpirationDate /><LicenseId>WEB-1</LicenseId>"
                + "<Type>User</Type><LicenseeName>Web Test</LicenseeName><LicenseeDescription /><Signature>AAAA</Signature></License></Licenses>";
            Browser admin = Admin();
            admin.Get("ManageLicenses.aspx");
            Assert.Contains("No licenses have been uploaded.", admin.Page);
            admin.PostFile(P + "FileUploadLicense", license, P + "ButtonUploadLicense", "Upload");
            Assert.Contains("Error: The specified license is no longer valid as either the license data has been changed or the license is not valid for this version.", admin.Page);
            Assert.Contains("running in trial mode with one administrative user", admin.Page);
            ManagementFixture.Use<ILicenseService>(s => Assert.Equal(0, s.GetLicenseCount(LicenseType.User)));
        }

        [Fact]
        public void PreferencesPersist()
        {
            Browser admin = Admin();
            try
            {
                admin.Get("UserPreferences.aspx");
                // Ticking the reset box posts back and only then shows the old and new password
                // fields, so it takes two posts.
                admin.Post("__EVENTTARGET", P + "CheckBoxResetPassword", P + "CheckBoxResetPassword", "on");
                admin.Post(P + "TextBoxName", "Ada Admin", P + "TextBoxEmail", "admin@localhost", P + "DropDownListFormat", "de-DE", P + "DropDownListThemes", "Modern",
                    P + "TextBoxOldPassword", "admin", P + "TextBoxNewPassword", "changed", P + "TextBoxPasswordRepeated", "changed", P + "ButtonSave", "Save");
                Assert.EndsWith("/Default.aspx", admin.Uri.AbsolutePath);

                // A fresh browser with no session must log on with the new password. That shows
                // the change was stored, not just cached in the first session.
                Browser again = new Browser();
                again.LogOn("admin", "changed");
                again.Get("UserPreferences.aspx");
                Assert.Equal("de-DE", again.Form()[P + "DropDownListFormat"]);
                Assert.Equal("Ada Admin", again.Form()[P + "TextBoxName"]);
                string token = ManagementFixture.Login("admin", "changed");
                ManagementFixture.Use<IProfileService>(s => Assert.Equal("Modern", s.GetValue(new ClientAuthentication(token), "admin", ProfileProperty.Theme)));
            }
            finally
            {
                // These restore the credentials that Token and Admin() rely on, so later tests can
                // still log on.
                ManagementMain.Engine.UserProvider.SetPassword("admin", "admin");
                ManagementMain.Engine.ProfileProvider.DeleteProfileProperty("admin", ProfileProperty.Format);
            }
        }

        [Fact]
        public void ConfigurationSavesTheServerOptions()
        {
            // The options are captured before any change so the finally block can restore all
            // three groups.
            ServerOptions original = BuildServiceFixture.Server.GetServerOptions();
            Browser admin = Admin();
            try
            {
                admin.Get("Configuration.aspx");
                admin.Post(P + "TextBoxEmailAddress", "builds@localhost", P + "TextBoxSMTPServer", "127.0.0.1", P + "TextBoxSMTPPort", "2525", P + "TextBoxMessage", "Freeze on Friday",
                    P + "DropDownListImages", "Logo.gif", P + "TextBoxConcurrentBuilds", "3", P + "TextBoxImpersonationUsername", "BUILD\\bot",
                    P + "OptionalTextBoxPassword$CheckBoxVisible", "on", P + "OptionalTextBoxPassword$TextBoxValue", "secret", P + "ButtonSaveOptions", "Save");
                Assert.EndsWith("/AdministrationDefault.aspx", admin.Uri.AbsolutePath);

                ServerOptions options = BuildServiceFixture.Server.GetServerOptions();
                // Joining the values into one string lets a single assertion report every field
                // that differs.
                Assert.Equal("127.0.0.1:2525 builds@localhost", options.Mail.SmtpHostname + ":" + options.Mail.SmtpPort + " " + options.Mail.Sender);
                Assert.Equal("Freeze on Friday|Logo.gif", options.Appearance.Message + "|" + options.Appearance.ImageURL);
                Assert.Equal("3 BUILD\\bot", options.Project.ConcurrentBuilds + " " + options.Project.ImpersonationUsername);
                admin.Get("Default.aspx");
                Assert.Contains("Freeze on Friday", admin.Page);
                Assert.Contains("src=\"Images/Logos/Logo.gif\"", admin.Page);
            }
            finally
            {
                BuildServiceFixture.Server.UpdateServerOptions(Token, original.Mail, original.Appearance, original.Project, null);
            }
        }

        /// <summary>Runs the project to its end (a configuration error: its file is missing); with diagnostics on each run logs a dozen lines.</summary>
        private static void RunOnce(string project)
        {
            BuildServiceFixture.Server.StartProject(Token, project, false);
            // This polls at most 60 times, 500 ms apart, so it waits about 30 seconds. If the
            // project is still running after that, it returns anyway.
            for (int i = 0; i < 60 && BuildServiceFixture.Server.GetProject(Token, project).Status == ProjectStatus.Running; i++)
                System.Threading.Thread.Sleep(500);
        }

        [Fact]
        public void ApplicationLogPagesTheEngineLogAndSwitchesDiagnostics()
        {
            Browser admin = Admin();
            admin.Get("ApplicationLog.aspx");
            Assert.Contains("FinalBuilder Server starting", admin.Page);
            bool diagnostic = BuildServiceFixture.Server.GetServerOptions().Global.Enable_Diagnostic_Logging;
            admin.Post("__EVENTTARGET", P + "LinkButtonToggleDiagnosticLogging");
            Assert.Equal(!diagnostic, BuildServiceFixture.Server.GetServerOptions().Global.Enable_Diagnostic_Logging);
            try
            {
                // No file exists at this path, so each run ends quickly with a configuration error
                // rather than building.
                BuildServiceFixture.Server.AddProject(Token, "AppLogged", "", "Web", "/tmp/AppLogged.fbp7", false, true, 10, false, 0, "", "");
                RunOnce("AppLogged");
                RunOnce("AppLogged");
                admin.Get("ApplicationLog.aspx");
                // The first page lists 25 entries. Two runs of a dozen diagnostic lines each, plus
                // the startup entries, exceed that, so "More" must add rows.
                Assert.Equal(25, Regex.Matches(admin.Page, "LabelMessage").Count);
                admin.Post("__EVENTTARGET", P + "LinkButtonMore");
                Assert.True(Regex.Matches(admin.Page, "LabelMessage").Count > 25);
            }
            finally
            {
                // The page is reloaded first, because after a failure the current page may not be
                // the log. The toggle must post from a page that has the link.
                admin.Get("ApplicationLog.aspx");
                admin.Post("__EVENTTARGET", P + "LinkButtonToggleDiagnosticLogging");
            }
            Assert.Equal(diagnostic, BuildServiceFixture.Server.GetServerOptions().Global.Enable_Diagnostic_Logging);
        }

        [Fact]
        public void AdministrationSuspendsAndResumesAllProjects()
        {
            BuildServiceFixture.Server.AddProject(Token, "Suspended", "", "Web", "/tmp/Suspended.fbp7", false, true, 10, false, 0, "", "");
            Browser admin = Admin();
            try
            {
                admin.Get("AdministrationDefault.aspx");
                // "2" and "Hours" ask for a two-hour suspension, which is long enough that it
                // cannot expire during the test.
                admin.Post("__EVENTTARGET", P + "LinkButton1", P + "TextBoxSuspendFor", "2", P + "DropDownListUnits", "Hours", P + "TextBoxReason", "Upgrade");
                Assert.True(BuildServiceFixture.Server.AllProjectsSuspended());
                Assert.Equal("Upgrade", BuildServiceFixture.Server.GetProject(Token, "Suspended").Suspension.Reason);
                string name = null;
                ManagementFixture.Use<IUsersService>(s => name = s.GetUser("admin").FullName);
                // The full name is read from the service rather than hard-coded, because another
                // test changes it. Regex.Escape keeps any regex characters in the name literal.
                Assert.Matches("The project was suspended by\\s*<a[^>]*UserPopupSuspendedBy_HyperLinkUser[^>]*>" + Regex.Escape(name) + "</a>", admin.Get("Default.aspx"));
                admin.Get("AdministrationDefault.aspx");
                admin.Post("__EVENTTARGET", P + "LinkButtonResume");
                Assert.False(BuildServiceFixture.Server.AllProjectsSuspended());
                Assert.Contains("Suspend All Projects", admin.Page);
            }
            finally
            {
                // Resuming here keeps a failed assertion from leaving every project suspended for
                // the tests that follow.
                BuildServiceFixture.Server.ResumeAllSuspendedProjects(Token);
            }
        }

        [Fact]
        public void SuspensionTimeThatIsNotANumberIsReportedOnThePage()
        {
            Browser admin = Admin();
            admin.Get("AdministrationDefault.aspx");
            admin.Post("__EVENTTARGET", P + "LinkButton1", P + "TextBoxSuspendFor", "soon");
            Assert.DoesNotContain("Unhandled Exception", admin.Page);
            Assert.Matches("LabelSuspendError\"[^>]*>The specified suspension time is not in the corrent format<", admin.Page);
        }

        [Fact]
        public void ErrorPageSavesAndMailsTheBugReport()
        {
            using (var sink = new SmtpSink())
            {
                ServerOptions original = BuildServiceFixture.Server.GetServerOptions();
                // Mail options are pointed at the local sink. The finally block puts back the
                // original mail settings.
                MailServiceTests.UseSink(sink);
                try
                {
                    Browser admin = Admin();
                    admin.Get("RoleEdit.aspx?Role=no-such-role");
                    Assert.Contains("Error: Role not found: no-such-role", admin.Page);
                    string errorPage = admin.Page;
                    // The error page's controls are not in the content placeholder, so their names
                    // have no P prefix.
                    admin.Post("__EVENTTARGET", "LinkButtonSave");
                    Assert.Contains("filename=BugReport.txt", admin.Headers["Content-Disposition"]);
                    Assert.Contains("FaultException", admin.Page);

                    admin.Page = errorPage;
                    admin.Post("__EVENTTARGET", "LinkButtonEmail");
                    Assert.NotNull(sink.WaitFor("Subject: [ Bug Report ] FinalBuilder Server", "FaultException"));
                }
                finally
                {
                    BuildServiceFixture.Server.UpdateServerOptions(Token, original.Mail, null, null, null);
                }
            }
        }

        [Fact]
        public void ManagementFaultShowsTheErrorPageAndItsBugReport()
        {
            Browser admin = Admin();
            admin.Get("RoleEdit.aspx?Role=no-such-role");
            Assert.Contains("Unhandled Exception", admin.Page);
            Assert.Contains("no-such-role", admin.Page);
            admin.Post("__EVENTTARGET", "LinkButtonSave");
            Assert.Contains("filename=BugReport.txt", admin.Headers["Content-Disposition"]);
            Assert.Contains("FaultException", admin.Page);
        }

        [Fact]
        public void GuestIsSentToTheLoginPageAndReachesThePageAfterLoggingOn()
        {
            foreach (string page in new[] { "Users.aspx", "UserPreferences.aspx", "ApplicationLog.aspx", "TriggerEdit.aspx?Add=true&ProjectName=Web" })
            {
                var guest = new Browser();
                guest.Get(page);
                // ReturnUrl arrives URL-encoded, so it is decoded before comparing.
                Assert.Equal("/Login.aspx?ReturnUrl=/" + page, WebUtility.UrlDecode(guest.Uri.PathAndQuery));
                Assert.DoesNotContain("FinalBuilder Server starting", guest.Page);
            }
            var user = new Browser();
            user.Get("Users.aspx");
            // Logging on from the redirected form must land back on the page first asked for.
            user.Post(P + "LoginControl$UserName", "admin", P + "LoginControl$Password", "admin", P + "LoginControl$LoginButton", "Log In");
            Assert.EndsWith("/Users.aspx", user.Uri.AbsolutePath);
            Assert.Contains("<td>admin</td>", user.Page);
        }

        [Fact]
        public void PasswordReminderMailsThePassword()
        {
            using (var sink = new SmtpSink())
            {
                ServerOptions original = BuildServiceFixture.Server.GetServerOptions();
                MailServiceTests.UseSink(sink);
                try
                {
                    var guest = new Browser();
                    guest.Get("Login.aspx");
                    guest.Get(Regex.Match(guest.Page, "href=\"(PasswordReminder.aspx)\"").Groups[1].Value);
                    guest.Post(P + "TextBoxUsername", "admin", P + "ButtonSubmit", "Send");
                    Assert.Contains("Password reminder sent.", guest.Page);
                    // This expects the current password in the mail, so it relies on "admin"
                    // having been restored.
                    Assert.NotNull(sink.WaitFor("Password: admin"));
                    guest.Post(P + "TextBoxUsername", "nobody", P + "ButtonSubmit", "Send");
                    Assert.Contains("Could not send password reminder.", guest.Page);
                }
                finally
                {
                    BuildServiceFixture.Server.UpdateServerOptions(Token, original.Mail, null, null, null);
                }
            }
        }

        [Fact]
        public void AboutShowsTheVersionAndTheUpdateCheckAnswers()
        {
            Browser admin = Admin();
            admin.Get("About.aspx");
            // The expected version comes from the server, so the check holds for any build.
            Assert.Contains(BuildServiceFixture.Server.GetProductVersion(), admin.Page);
            Assert.Contains("Unlicensed", admin.Page);
            admin.Get("AdministrationDefault.aspx");
            admin.Post("__EVENTTARGET", P + "ServerUpdateControlMain$LinkButtonCheckForUpdate");
            Assert.Contains("You have the latest version of FinalBuilder Server", admin.Page);
        }
    }
}
