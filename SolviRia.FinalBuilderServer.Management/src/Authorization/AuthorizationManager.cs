/*
 * Decides which permissions a user holds, both for server-side checks and as a snapshot sent to
 * clients. The server-side check reads the user from the user provider and tests the project-level
 * deny and allow lists first. It then falls back to the permissions of the roles the user has on
 * the given server, which the role provider resolves. GetClientAuthorization flattens those role
 * permissions into a ClientAuthorization, which repeats the project precedence on the client
 * without further provider calls.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using SmartAssembly.Attributes;
using SolviRia.FinalBuilderServer.Management.Roles;
using SolviRia.FinalBuilderServer.Management.Users;

namespace SolviRia.FinalBuilderServer.Management.Authorization
{
    class AuthorizationManager
    {
        private IRoleProvider _Roles;
        private IUserProvider _Users;

        
        internal AuthorizationManager(IUserProvider userProvider, IRoleProvider roleProvider)
        {
            _Roles = roleProvider;
            _Users = userProvider;
        }

        internal bool UserHasPermission(string username, Permission permission, string serverName, string projectId)
        {
            User user = _Users.GetUser(username);

            return UserHasPermission(user, permission, serverName, projectId);
        }

        /// <summary>
        /// For a non-null project, a denied project returns false and an allowed project returns
        /// true before any role is consulted, whatever permission is asked. Users who are
        /// administrators on all servers skip both lists. For example, P1 in DeniedProjects gives
        /// false even when a role grants the permission. Otherwise any role on serverName that
        /// grants the permission gives true.
        /// </summary>
        private bool UserHasPermission(User user, Permission permission, string serverName, string projectId)
        {
            if (projectId != null)
            {
                if (!user.Roles.IsAdministratorAllServers)
                {
                    if (user.DeniedProjects.Contains(projectId))
                    {
                        return false;
                    }
                    if (user.AllowedProjects.Contains(projectId))
                    {
                        return true;
                    }
                }
            }

            foreach (var name in user.Roles.GetRolesForServer(serverName))
            {
                if (_Roles.RoleHasPermission(name, permission))
                {
                    return true;
                }
            }
            
            return false;
        }

        /// <summary>
        /// True if any one of the permissions is held; an empty array returns true without loading
        /// the user.
        /// </summary>
        internal bool UserHasPermission(string username, Permission[] permissions, string serverName, string projectId)
        {
            if (permissions.Length == 0)
            {
                return true;
            }

            User user = _Users.GetUser(username);
            foreach (Permission permission in permissions)
            {
                if (UserHasPermission(user, permission, serverName, projectId))
                {
                    return true;
                }
            }

            return false;
        }


        /// <summary>
        /// Collects the union of the permissions of every role the user has on serverName, keeping
        /// first-seen order and dropping duplicates; for example, roles granting {A, B} and {B, C}
        /// give [A, B, C].
        /// </summary>
        internal ClientAuthorization GetClientAuthorization(string username, string serverName)
        {
            User user = _Users.GetUser(username);

            List<Permission> permissions = new List<Permission>();
            foreach (var name in user.Roles.GetRolesForServer(serverName))
            {
                Permission[] rolePermissions = _Roles.GetPermissions(name);
                foreach (Permission rolePermission in rolePermissions)
                {
                    if (!permissions.Contains(rolePermission))
                    {
                        permissions.Add(rolePermission);
                    }
                }
            }

            return new ClientAuthorization(username, permissions.ToArray(), user.AllowedProjects, user.DeniedProjects);
        }
    }

    [Serializable]
    public class ClientAuthorization
    {
        private Permission[] _permissions;
        private System.Collections.Generic.ICollection<string> _allowedProjects;
        private System.Collections.Generic.ICollection<string> _deniedProjects;

        public string Username { get; private set; }

        internal ClientAuthorization(string username, Permission[] permissions, System.Collections.Generic.ICollection<string> allowedProjects, System.Collections.Generic.ICollection<string> deniedProjects)
        {
            this.Username = username;
            this._permissions = permissions;
            this._allowedProjects = allowedProjects;
            this._deniedProjects = deniedProjects;
        }
        
        internal ClientAuthorization()
        {
        }

        public bool IsAuthorized(Permission permission)
        {
            return Array.Exists<Permission>(_permissions, p => p == permission);
        }

        /// <summary>
        /// Any single match is enough; an empty array returns false.
        /// </summary>
        public bool IsAuthorized(Permission[] permissions)
        {
            foreach (Permission permission in permissions)
            {
                if (IsAuthorized(permission))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Denied projects win over allowed ones, and both override the permission list; project
        /// ids compare case-insensitively. Here the lists apply to every user, with no
        /// administrator exemption.
        /// </summary>
        public bool IsAuthorized(Permission permission, string projectID)
        {
            foreach (string denied in _deniedProjects)
            {
                if (String.Equals(projectID, denied, StringComparison.InvariantCultureIgnoreCase))
                {
                    return false;
                }
            }

            foreach (string allowed in _allowedProjects)
            {
                if (String.Equals(projectID, allowed, StringComparison.InvariantCultureIgnoreCase))
                {
                    return true;
                }
            }

            return IsAuthorized(permission);
        }
    }

    [Serializable]
    [DoNotObfuscateType]
    public class UserNotAuthorizedException : ManagementException
    {
        public UserNotAuthorizedException()
            : base("The user is not authorized to perform this operation")
        { }

        public UserNotAuthorizedException(string message)
            : base(message)
        { }

        public UserNotAuthorizedException(string message, Exception inner)
            : base(message, inner)
        { }

        /// <summary>
        /// Serialization constructor, so the exception can be rebuilt after crossing a
        /// serialization boundary.
        /// </summary>
        protected UserNotAuthorizedException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        { }
    }
}
