/*
 * Drives the management services over WCF through ManagementFixture.Use, which opens a client for
 * one service interface per call, with tokens from ManagementFixture.Login. Most tests act as the
 * admin account through a ClientAuthentication that wraps its token. Where the trial leaves a user
 * inactive, permissions are checked directly on ManagementMain.Engine in process. Failures arrive
 * as FaultException, typed with AuthenticationFault or LicenseFault where a test needs that. The
 * file format test works on a temporary file and deletes it in finally, apart from the running
 * services.
 */
using System;
using System.IO;
using System.Linq;
using System.ServiceModel;
using SolviRia.FinalBuilderServer.Management;
using SolviRia.FinalBuilderServer.Management.Authentication;
using SolviRia.FinalBuilderServer.Management.Licensing;
using SolviRia.FinalBuilderServer.Management.Profiles;
using SolviRia.FinalBuilderServer.Management.Remoting;
using SolviRia.FinalBuilderServer.Management.Roles;
using SolviRia.FinalBuilderServer.Management.Users;
using Xunit;

namespace FinalBuilderServer.Tests.Management
{
    /// <summary>The management services over WCF, as the web and build service call them.</summary>
    [Collection("Services")]
    public class ManagementServiceTests
    {
        /// <summary>
        /// Logs in again for each call, so every test gets a fresh admin token wrapped for the
        /// service methods that take a ClientAuthentication.
        /// </summary>
        private static ClientAuthentication Admin()
        {
            return new ClientAuthentication(ManagementFixture.Login("admin", "admin"));
        }

        [Fact]
        public void AuthenticatesGoodPasswordAndRefusesBadOne()
        {
            string token = ManagementFixture.Login("admin", "admin");
            ManagementFixture.Use<IAuthenticationService>(s =>
            {
                Assert.True(s.IsAuthenticated(token));
                Assert.Equal("admin", s.GetUsername(token), StringComparer.OrdinalIgnoreCase);
                // A random GUID is a token that no login issued, so it must not count as
                // authenticated.
                Assert.False(s.IsAuthenticated(Guid.NewGuid().ToString()));
            });
            // A wrong password surfaces as a typed fault from the authentication service, not as a
            // null token.
            Assert.Throws<FaultException<AuthenticationFault>>(() => ManagementFixture.Login("admin", "wrong"));
        }

        [Fact]
        public void AuthorisesByRolePermissions()
        {
            var admin = Admin();
            ManagementFixture.Use<IUsersService>(s =>
            {
                // The user is created, given a password and put in the Standard role; the engine
                // checks below depend on that role.
                s.CreateUser(admin, "viewer", AuthenticationMethod.Standard, "Viewer", "viewer@localhost", "", "");
                s.SetPassword(admin, "viewer", "secret");
                s.SetRoles(admin, "viewer", new[] { new RoleForServers("Standard") });
            });
            ManagementFixture.Use<IAuthorizationService>(s => Assert.True(s.HasPermission(admin, Permission.CreateUsers)));
            // The trial keeps the new user inactive, so its roles are checked in the engine itself.
            Assert.True(ManagementMain.Engine.Authorization.UserHasPermission("viewer", Permission.ViewProjects, null, null));
            Assert.False(ManagementMain.Engine.Authorization.UserHasPermission("viewer", Permission.CreateUsers, null, null));
            // Even with the right password the login is refused, because the user stays inactive.
            Assert.Throws<FaultException<AuthenticationFault>>(() => ManagementFixture.Login("viewer", "secret"));
            // Without a valid token nothing is allowed.
            Assert.ThrowsAny<FaultException>(() => ManagementFixture.Use<IUsersService>(s =>
                s.CreateUser(new ClientAuthentication(Guid.NewGuid().ToString()), "other", AuthenticationMethod.Standard, "Other", "", "", "")));
        }

        [Fact]
        public void ListsAddsAndDeletesUsers()
        {
            var admin = Admin();
            ManagementFixture.Use<IUsersService>(s =>
            {
                s.CreateUser(admin, "builder", AuthenticationMethod.Standard, "Builder", "builder@localhost", "", "");
                // Exists takes no token, unlike the other calls in this test.
                Assert.True(s.Exists("builder"));
                Assert.Contains(s.GetUsers(admin), u => u.Username == "builder");
                // After deletion the same name no longer exists.
                s.DeleteUser(admin, "builder");
                Assert.False(s.Exists("builder"));
            });
        }

        [Fact]
        public void AddsRolesAndTheirPermissions()
        {
            var admin = Admin();
            ManagementFixture.Use<IAuthorizationService>(s =>
            {
                // Passes false as the last argument; the added permission must then appear in the
                // role read back by name.
                s.AddRole(admin, "Testers", "Runs tests", false);
                s.AddPermission(admin, "Testers", Permission.StartProjects);
                Assert.Contains("Testers", s.GetRoleNames());
                Assert.Contains(Permission.StartProjects, s.GetRole("Testers").Permissions);
                // The Administrator role is read-only.
                Assert.ThrowsAny<FaultException>(() => s.AddPermission(admin, "Administrator", Permission.StartProjects));
            });
        }

        [Fact]
        public void KeepsTheReadOnlyAdministratorRoleAndItsUsers()
        {
            var admin = Admin();
            ManagementFixture.Use<IAuthorizationService>(s =>
            {
                // Removing the Administrator role is refused, and both the role and the admin's
                // permissions remain afterwards.
                Assert.ThrowsAny<FaultException>(() => s.RemoveRole(admin, "Administrator"));
                Assert.Contains("Administrator", s.GetRoleNames());
                Assert.True(s.HasPermission(admin, Permission.CreateUsers));
            });
        }

        [Fact]
        public void ChangingTheAuthenticationMethodKeepsStateAndProjectAccess()
        {
            var admin = Admin();
            ManagementFixture.Use<IUsersService>(s =>
            {
                s.CreateUser(admin, "mover", AuthenticationMethod.Standard, "Mover", "", "", "");
                // The user is made active and given one allowed and one denied project before its
                // authentication method is switched to ActiveDirectory.
                s.SetState(admin, "mover", true);
                s.SetUserProjectAccessListsProjectsList(admin, "mover", new[] { "P1" }, new[] { "P2" });
                s.UpdateUser(admin, "mover", "mover", AuthenticationMethod.ActiveDirectory, "Mover", "", "", "");
            });
            // Read from the engine before deletion, so the assertions check the state that
            // UpdateUser left behind.
            User user = ManagementMain.Engine.UserProvider.GetUser("mover");
            // Deleted before the assertions so that a failing assertion cannot leave the user in
            // place for later tests.
            ManagementFixture.Use<IUsersService>(s => s.DeleteUser(admin, "mover"));
            Assert.True(user.IsActive);
            Assert.Contains("P1", user.AllowedProjects);
            Assert.Contains("P2", user.DeniedProjects);
        }

        [Fact]
        public void ReadsOldRoleFilesAndRefusesAnUnreadableUsersFile()
        {
            // A unique temporary file name, so separate runs do not clash over one file.
            string path = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".xml");
            try
            {
                // The XML holds one role in the ArrayOfRole layout. It is read, written back by
                // the helper and read again, so the description and permission must survive the
                // round trip.
                File.WriteAllText(path, "<?xml version=\"1.0\"?><ArrayOfRole><Role><ID>1</ID><Name>Old</Name><Description>Kept</Description>"
                    + "<Default>true</Default><IsReadOnly>false</IsReadOnly><Permissions><Permission>ViewProjects</Permission></Permissions></Role></ArrayOfRole>");
                SerializationHelper.SerializeAsXml(path, SerializationHelper.DeserializeFromXml<RoleCollection>(path), false);
                Role role = SerializationHelper.DeserializeFromXml<RoleCollection>(path)["Old"];
                Assert.Equal("Kept", role.Description);
                Assert.Contains(Permission.ViewProjects, role.Permissions);

                // Overwritten with text that is not XML; the user provider must reject it with its
                // configuration read exception instead of loading it.
                File.WriteAllText(path, "not xml");
                Assert.Throws<ConfigurationReadExcepition>(() => new XmlUserProvider(path).LoadUsers(null));
            }
            finally
            {
                // Runs even when an assertion fails, so the temporary file is always removed.
                File.Delete(path);
            }
        }

        [Fact]
        public void WritesAndReadsProfileValues()
        {
            var admin = Admin();
            ManagementFixture.Use<IProfileService>(s =>
            {
                // The admin writes its own Theme value; HasValue and GetValue must then both see
                // it.
                s.SetValue(admin, "admin", ProfileProperty.Theme, "Blue");
                Assert.True(s.HasValue(admin, "admin", ProfileProperty.Theme));
                Assert.Equal("Blue", s.GetValue(admin, "admin", ProfileProperty.Theme));
            });
        }

        [Fact]
        public void KeepsTheLicenceCheckAndRegistersServers()
        {
            var admin = Admin();
            // A fixed licence document that the test expects AddLicense to refuse.
            const string unsigned = "<Licenses><License Product=\"Server\" Version=\"7\"><Quantity>5</Quantity><ExpirationDate /><LicenseId>abc</LicenseId><Type>User</Type><LicenseeName>Me</LicenseeName><LicenseeDescription /><Signature>AAAA</Signature></License></Licenses>";
            ManagementFixture.Use<ILicenseService>(s =>
            {
                // The fixed licence is refused with a message containing "no longer valid", and
                // plain text is refused as well, so no licence is stored and the user licence
                // count stays zero.
                var bad = Assert.Throws<FaultException<LicenseFault>>(() => s.AddLicense(unsigned));
                Assert.Contains("no longer valid", bad.Message);
                Assert.Throws<FaultException<LicenseFault>>(() => s.AddLicense("not a licence"));
                Assert.Empty(s.GetLicenses(admin));
                Assert.Equal(0, s.GetLicenseCount(LicenseType.User));
                // Registration takes no token; the name then appears in the list of registered
                // servers.
                s.RegisterServer("buildhost");
                Assert.Contains("buildhost", s.GetRegisteredServers());
            });
            // With no licence the trial allows the one active user only.
            ManagementFixture.Use<IUsersService>(s => Assert.False(s.CanCreateActiveUser()));
        }
    }
}
