/*
 * Serves user administration over WCF on top of the engine's UserProvider. Each mutating call
 * first checks the caller through ClientAuthentication, then changes users through the provider or
 * directly on the User objects it returns, and finishes with SaveConfiguration. Changes to the
 * caller's own account pass CheckCanModifyAndCreateOtherUsers without permissions, while changes
 * to other accounts need both ModifyUsers and CreateUsers. Queries filter users by active state
 * and role assignment, and compare the active-user count with the LicenseProvider's user license
 * count.
 */
using System.Collections.Generic;
using System.Linq;
using System.ServiceModel;
using SolviRia.FinalBuilderServer.Management.Authentication;
using SolviRia.FinalBuilderServer.Management.Authorization;
using SolviRia.FinalBuilderServer.Management.Roles;
using SolviRia.FinalBuilderServer.Management.Users;

namespace SolviRia.FinalBuilderServer.Management.Remoting
{
    [ServiceBehavior(IncludeExceptionDetailInFaults = true)]
    internal class UsersService : IUsersService
    {
        public void CreateUser(ClientAuthentication authentication, string username, AuthenticationMethod method, string name, string email, string phone, string description)
        {
            authentication.CheckAuthenticatedWithPermission(Permission.CreateUsers);
            ManagementMain.Engine.UserProvider.CreateUser(username, method, name, email, phone, description);
            ManagementMain.Engine.SaveConfiguration();
        }

        public void UpdateUser(ClientAuthentication authentication, string existingUsername, string username, AuthenticationMethod method, string name, string email, string phone, string description)
        {
            // The check uses existingUsername, the name before any rename, so a user can rename
            // and edit their own account without extra permissions.
            CheckCanModifyAndCreateOtherUsers(authentication, existingUsername);
            ManagementMain.Engine.UserProvider.UpdateUser(existingUsername, username, method, name, email, phone, description);
            ManagementMain.Engine.SaveConfiguration();
        }

        public void DeleteUser(ClientAuthentication authentication, string username)
        {
            authentication.CheckAuthenticatedWithPermission(Permission.DeleteUsers);
            ManagementMain.Engine.UserProvider.DeleteUser(username);
            ManagementMain.Engine.SaveConfiguration();
        }

        /// <summary>
        /// Passes without further checks when the signed-in user acts on their own name, compared
        /// case-insensitively. For any other name the caller must hold both ModifyUsers and
        /// CreateUsers, or CheckAuthenticatedWithPermissions throws.
        /// </summary>
        private static void CheckCanModifyAndCreateOtherUsers(ClientAuthentication authentication, string username)
        {
            // first check that we're authentication
            authentication.CheckAuthenticated();

            // now verify that we're authentication as the appropriate user
            if (string.Compare(authentication.GetUsername(), username, true) != 0)
            {
                // check double permissions here in order to ensure that the message of missing
                // permission concerns both permissions and not just one of them
                authentication.CheckAuthenticatedWithPermissions(Permission.ModifyUsers, Permission.CreateUsers);
            }
        }

        public void SetPassword(ClientAuthentication authentication, string username, string password)
        {
            CheckCanModifyAndCreateOtherUsers(authentication, username);
            ManagementMain.Engine.UserProvider.SetPassword(username, password);
            ManagementMain.Engine.SaveConfiguration();
        }

        public void SetDomain(ClientAuthentication authentication, string username, string domain)
        {
            CheckCanModifyAndCreateOtherUsers(authentication, username);
            ManagementMain.Engine.UserProvider.SetDomain(username, domain);
            ManagementMain.Engine.SaveConfiguration();
        }

        public void SetRoles(ClientAuthentication authentication, string username, IEnumerable<RoleForServers> roles)
        {
            authentication.CheckAuthenticatedWithPermission(Permission.AssignRoles);
            ManagementMain.Engine.UserProvider.UpdateRoles(username, roles);
            ManagementMain.Engine.SaveConfiguration();
        }

        public void SetUserProjectAccessListsProjectsList(ClientAuthentication authentication, string username, IEnumerable<string> allowList, IEnumerable<string> denyList)
        {
            authentication.CheckAuthenticatedWithPermission(Permission.ModifyProjectAccess);
            User user = GetUser(username);
            // Both lists are replaced wholesale rather than merged, so an empty list clears the
            // stored one.
            AssignContents(allowList, user.AllowedProjects);
            AssignContents(denyList, user.DeniedProjects);
            ManagementMain.Engine.SaveConfiguration();
        }

        public void NotifyDeletedProject(ClientAuthentication authentication, string projectId)
        {
            authentication.CheckAuthenticatedWithPermission(Permission.DeleteProjects);
            // GetUsers checks authentication again, and the loops edit the User objects it returns
            // before the configuration is saved.
            foreach (User user in GetUsers(authentication))
            {
                // ICollection.Remove drops one occurrence per call, so repeating until it returns
                // false also clears duplicate entries of the project id.
                while (user.AllowedProjects.Remove(projectId))
                { }
                while (user.DeniedProjects.Remove(projectId))
                { }
            }
            ManagementMain.Engine.SaveConfiguration();            
        }

        /// <summary>
        /// The target is cleared first, so a null source makes foreach throw only after the old
        /// contents are gone.
        /// </summary>
        private static void AssignContents(IEnumerable<string> source, ICollection<string> target)
        {
            target.Clear();
            foreach (string item in source)
                target.Add(item);
        }

        public bool Exists(string username)
        {
            return ManagementMain.Engine.UserProvider.Exists(username);
        }

        public User GetUser(string username)
        {
            return ManagementMain.Engine.UserProvider.GetUser(username);
        }

        public void SetState(ClientAuthentication authentication, string username, bool isActive)
        {
            // Uses the self-or-both-permissions rule, so signed-in users can change their own
            // active state.
            CheckCanModifyAndCreateOtherUsers(authentication, username);
            ManagementMain.Engine.UserProvider.SetUserState(username, isActive);
            ManagementMain.Engine.SaveConfiguration();
        }

        public bool IsActive(ClientAuthentication authentication, string username)
        {
            authentication.CheckAuthenticated();
            // An unknown username returns false without reaching IsUserActive.
            if (!ManagementMain.Engine.UserProvider.Exists(username))
                return false;

            return ManagementMain.Engine.UserProvider.IsUserActive(username);
        }

        public User[] GetUsers(ClientAuthentication authentication)
        {
            authentication.CheckAuthenticated();
            return ManagementMain.Engine.UserProvider.GetUsers();
        }

        public User[] GetActiveUsersWithRole(ClientAuthentication authentication, string roleName, bool forAllServers, string serverName)
        {
            authentication.CheckAuthenticated();

            List<User> users = new List<User>();
            User[] allUsers = ManagementMain.Engine.UserProvider.GetUsers();
            foreach (User user in allUsers)
            {
                if (!user.IsActive)
                    continue;

                UserRolesCollection roles = user.Roles;
                
                string[] roleNames;
                // With forAllServers, only roles marked for every server count. Otherwise the
                // roles listed for serverName count, plus every all-servers role, because
                // AppliesToServer returns true for those.
                if (forAllServers)
                    roleNames = roles.GetRolesForAllServers();
                else
                    roleNames = roles.GetRolesForServer(serverName);

                // Enumerable.Contains uses default string equality, so the role name must match
                // case-sensitively.
                if (roleNames.Contains(roleName))
                    users.Add(user);
            }

            return users.ToArray();
        }

        public bool SafeToRemoveAdminRights(ClientAuthentication auth, string user)
        {
            // Counts only active users who hold Administrator for all servers; administrator roles
            // limited to some servers are not counted.
            User[] admins = GetActiveUsersWithRole(auth, "Administrator", true, null);
            // The result is false only when exactly one such administrator exists and it is this
            // user (case-sensitive). For example, admins [root] with user root give false, while
            // two admins or none give true.
            return !(admins.Length == 1 && admins[0].Username == user);
        }

        public bool CanCreateActiveUser()
        {
            int count = ManagementMain.Engine.UserProvider.ActiveUserCount;
            // The threshold decision belongs to UserLicenseLimitReeched, which receives the
            // current active count.
            return !ManagementMain.Engine.LicenseProvider.UserLicenseLimitReeched(count);
        }

        public bool HasExceededLicenseLimit()
        {
            // The comparison is strictly greater, so 5 active users on 5 licenses is not over the
            // limit.
            return ManagementMain.Engine.UserProvider.ActiveUserCount > ManagementMain.Engine.LicenseProvider.UserLicenseCount;
        }

        public int ActiveUserCount
        {
            get
            {
                return ManagementMain.Engine.UserProvider.ActiveUserCount;
            }
        }

        public int UserCount
        {
            get
            {
                return ManagementMain.Engine.UserProvider.UserCount;
            }
        }
    }
}
