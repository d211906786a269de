/*
 * Pairs a role name with the servers it applies to; it applies to all servers by default. The
 * RoleName setter checks the name against the engine's RoleProvider whenever an engine exists. The
 * server list is one List exposed twice: typed for code, and as an IList for XML serialization.
 * AppliesToServer answers for a given server name.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Xml.Serialization;

namespace SolviRia.FinalBuilderServer.Management.Roles
{
    [Serializable]
    public class RoleForServers
    {
        private string _roleName;
        public string RoleName
        {
            get { return _roleName; }
            set
            {
                // A null value is ignored and the previous name kept; when there is no engine, the
                // name is stored without a check.
                if (value != null)
                {
                    if (ManagementMain.Engine != null)
                    {
                        Role role = ManagementMain.Engine.RoleProvider.GetRole(value);
                        if (role == null)
                            throw new RoleNotFoundException("Role " + value + " not found.");
                    }
                    _roleName = value;
                }
            }
        }

        internal Role Role
        {
            // Looked up in the RoleProvider on every read, so it reflects later provider changes
            // and requires ManagementMain.Engine to be set.
            get { return ManagementMain.Engine.RoleProvider.GetRole(_roleName); }
        }

        private readonly List<string> _servers = new List<string>();
        /// <summary>
        /// Defaults to true, so AddServer and RemoveServer throw until ForAllServers is set to
        /// false.
        /// </summary>
        private bool _allServers = true;

        public RoleForServers(string roleName)
        {
            RoleName = roleName;
        }

        public override string ToString()
        {
            string ret = RoleName;

            // For example, role Builder limited to srv1 and srv2 renders as "Builder (srv1,
            // srv2)".
            if (!ForAllServers)
                ret += " (" + String.Join(", ", _servers.ToArray()) + ")";
            return ret;
        }

        private RoleForServers()
        { }

        internal RoleForServers(Role role)
        {
            // Takes the name from an existing Role directly, skipping the setter's provider
            // lookup.
            _roleName = role.Name;
        }

        public RoleForServers Clone()
        {
            // Goes through the public constructor, so the name is checked against the provider
            // again.
            RoleForServers ret = new RoleForServers(_roleName);
            ret._allServers = _allServers;
            ret._servers.AddRange(_servers);
            return ret;
        }

        public bool ForAllServers
        {
            get { return _allServers; }
            set { _allServers = value; }
        }

        /// <summary>
        /// Servers and SerializableServers return the same list, and XmlIgnore keeps it from being
        /// written twice.
        /// </summary>
        [XmlIgnore]
        public ICollection<string> Servers
        {
            get { return _servers; }
        }

        [XmlArrayItem(typeof(string))]
        public IList SerializableServers
        {
            get { return _servers; }
        }

        public void AddServer(string serverName)
        {
            if (_allServers)
                throw new ManagementException("This role is already applied to all servers.");

            // The duplicate check is case-sensitive while AppliesToServer ignores case, so srv1
            // and SRV1 can both be stored.
            if (!_servers.Contains(serverName))
                _servers.Add(serverName);
        }

        public void RemoveServer(string serverName)
        {
            if (_allServers)
                throw new ManagementException("This role is applied to all servers.");
            _servers.Remove(serverName);
        }

        public bool AppliesToServer(string serverName)
        {
            if (_allServers)
                return true;

            foreach (string server in _servers)
            {
                if (server.Equals(serverName, StringComparison.CurrentCultureIgnoreCase))
                    return true;
            }
            return false;
        }
    }
}
