/*
 * Holds a user's role assignments as RoleForServers entries and answers which role names apply to
 * one server or to all servers. Role names are matched case-sensitively with String.Equals. Clone
 * deep-copies each entry, so the copy can be changed independently.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace SolviRia.FinalBuilderServer.Management.Roles
{
    [Serializable]
    public class UserRolesCollection : Collection<RoleForServers>
    {
        /// <summary>
        /// Includes roles marked for all servers, since AppliesToServer returns true for them.
        /// </summary>
        internal string[] GetRolesForServer(string serverName)
        {
            List<string> ret = new List<string>();
            foreach (RoleForServers role in this)
            {
                if (role.AppliesToServer(serverName))
                    ret.Add(role.RoleName);
            }
            return ret.ToArray();
        }

        internal string[] GetRolesForAllServers()
        {
            List<string> ret = new List<string>();
            foreach (RoleForServers role in this)
            {
                if (role.ForAllServers)
                    ret.Add(role.RoleName);
            }
            return ret.ToArray();
        }

        internal void AddRoleForServers(string role, string[] servers)
        {
            RoleForServers rfs = new RoleForServers(role);
            rfs.ForAllServers = false;
            // Adds to Servers directly rather than through AddServer, so duplicate server names
            // are not filtered out.
            foreach (string server in servers)
                rfs.Servers.Add(server);
            Add(rfs);
        }

        internal bool IsAdministratorAllServers
        {
            get
            {
                foreach (RoleForServers rfs in this)
                    if (rfs.ForAllServers && rfs.RoleName == "Administrator")
                        return true;
                return false;
            }
        }

        internal void AddRoleAllServers(string role)
        {
            // Built before RemoveRole, so an unknown role throws from the name check before any
            // existing entry is removed.
            RoleForServers rfs = new RoleForServers(role);
            RemoveRole(role);
            rfs.ForAllServers = true;
            Add(rfs);
        }

        internal void RemoveRole(string role)
        {
            // Walks backwards so that RemoveAt never shifts items not yet visited, and every entry
            // with the name is removed, not just the first.
            for (int i = Count-1; i>=0;i--)
            {
                if (this[i].RoleName.Equals(role))
                    RemoveAt(i);
            }
        }

        internal void RenameRole(string oldName, string newName)
        {
            foreach (RoleForServers role in this)
            {
                // Assigns through the RoleName setter, so newName must exist in the RoleProvider
                // when an engine is present. Otherwise this throws partway through the loop, with
                // earlier entries already renamed.
                if (role.RoleName.Equals(oldName))
                    role.RoleName = newName;
            }
        }

        internal bool ContainsRole(string role)
        {
            foreach (RoleForServers rfs in this)
                if (rfs.RoleName.Equals(role))
                    return true;
            return false;
        }

        public UserRolesCollection Clone()
        {
            UserRolesCollection ret = new UserRolesCollection();
            foreach (RoleForServers r in this)
                ret.Add(r.Clone());
            return ret;
        }
    }
}
