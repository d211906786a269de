/*
 * The lists come from fetching every user from the management users service under the caller's
 * authentication token. They are then filtered locally on each user's own allowed or denied
 * project lists.
 */
using System;
using System.Linq;
using SolviRia.FinalBuilderServer.Management.Authentication;
using SolviRia.FinalBuilderServer.Management.Users;

namespace SolviRia.FinalBuilderServer.Remoting
{
    /// <summary>
    /// Lists the users whose own access lists allow or deny a project, as held by the management
    /// service.
    /// </summary>
    internal static class ProjectOverrideHelper
    {
        public static string[] GetProjectOverrideAllowList(string authenticationToken, string projectId)
        {
            return GetUsernames(authenticationToken, user => user.AllowedProjects.Contains(projectId));
        }

        public static string[] GetProjectOverrideDenyList(string authenticationToken, string projectId)
        {
            return GetUsernames(authenticationToken, user => user.DeniedProjects.Contains(projectId));
        }

        /// <summary>
        /// One GetUsers call is made per request. The result keeps the order GetUsers returned and
        /// holds one username per matching user.
        /// </summary>
        private static string[] GetUsernames(string authenticationToken, Func<User, bool> match)
        {
            User[] users = null;
            ManagementHelper.UsersService(s =>
            {
                users = s.GetUsers(new ClientAuthentication(authenticationToken));
            });
            return users.Where(match).Select(user => user.Username).ToArray();
        }
    }
}
