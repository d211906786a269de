/*
 * Keeps roles in a RoleCollection that is loaded from and saved to one XML file. Lookups and
 * changes by name throw RoleNotFoundException for an unknown role, and any change to a read-only
 * role throws RoleIsReadOnlyException. LoadRoles creates and saves the three built-in roles when
 * the file is missing. When the loaded file contains Administrator, LoadRoles upgrades all roles
 * and then resets Administrator to every permission.
 */
using System;
using System.IO;

namespace SolviRia.FinalBuilderServer.Management.Roles
{

    class XmlRoleProvider : IRoleProvider
    {
        /// <summary>
        /// Path passed in by the engine; used both to test whether the file exists and as the save
        /// target.
        /// </summary>
        private readonly string _RoleDataFileLocation;
        /// <summary>
        /// Replaced wholesale by LoadRoles when the file exists, so references to the old
        /// collection are not kept in step.
        /// </summary>
        private RoleCollection _Roles;


        public XmlRoleProvider(string dataFilePath)
        {
            this._RoleDataFileLocation = dataFilePath;
            this._Roles = new RoleCollection();
        }

        #region Role Management
        /// <summary>
        /// Create a new role
        /// </summary>
        /// <param name="name">New role name</param>
        /// <param name="description"><para>Role description.</para>The description may not contain any xml tags otherwise an error will be 
        /// thrown when the role data is saved.</param>
        /// <param name="isDefault">True if the user is to be the default role</param>
        public void CreateRole(string name, string description, bool isDefault)
        {
            // The public overload always creates a role that can be edited; only the private
            // overload, used for Administrator, creates a read-only one.
            this.CreateRole(name, description, isDefault, false);
        }

        private Role CreateRole(string name, string description, bool isDefault, bool isReadOnly)
        {
            // RoleCollection uses the default string comparer, so this name check is
            // case-sensitive.
            if (this._Roles.Contains(name))
            {
                throw new RoleNameNotAvailableException(
                    String.Format("Could not create new role '{0}' as an existing role with the same name already exists.", name), name
                );
            }

            Role role = new Role(name, description, isDefault, isReadOnly);
            this._Roles.Add(role);
            return role;
        }

        public void DeleteRole(string name)
        {
            if (!this._Roles.Contains(name))
            {
                throw new RoleNotFoundException(name);
            }
            if (this._Roles[name].IsReadOnly)
            {
                throw new RoleIsReadOnlyException(this._Roles[name].Name);
            }
            this._Roles.Remove(name);
        }

        /// <summary>
        /// The availability check at the next step ignores case, but the rename test further down
        /// is case-sensitive. Renaming "Standard" to "STANDARD" therefore skips the availability
        /// check yet still rekeys the role. For a role that is both read-only and being renamed to
        /// a taken name, the name error is thrown first.
        /// </summary>
        public void UpdateRole(string existingName, string name, string description, bool isDefault)
        {
            if (!this._Roles.Contains(existingName))
            {
                throw new RoleNotFoundException(existingName);
            }

            // Check the role name and existing collection to see if a role name change is necessary
            if (!String.Equals(existingName, name, StringComparison.InvariantCultureIgnoreCase))
            {
                if (this._Roles.Contains(name))
                {
                    throw new RoleNameNotAvailableException(
                        String.Format("Could not update existing role '{0}' as the new role name '{1}' is already in use by an existing role.", existingName, name), name
                    );
                }
            }

            Role role = this._Roles[existingName];

            if (role.IsReadOnly)
            {
                throw new RoleIsReadOnlyException(role.Name);
            }

            role.Description = description;
            role.Default = isDefault;

            // Check to see if we must change the role name
            if (String.Compare(existingName, name, false) != 0)
            {
                this._Roles.ChangeRoleName(existingName, name);
            }
        }

        /// <summary>
        /// The array is a new copy, but its elements are the live Role objects, so changes made
        /// through them change the stored roles; UpgradeRoles relies on this.
        /// </summary>
        public Role[] GetRoles()
        {
            Role[] roles = new Role[this._Roles.Count];
            for (int i = 0; i < roles.Length; i++)
            {
                roles[i] = this._Roles[i];
            }
            return roles;
        }

        public Role GetRole(string name)
        {
            if (!this._Roles.Contains(name))
            {
                throw new RoleNotFoundException(name);
            }
            return this._Roles[name];
        }

        public string[] GetRoleNames()
        {
            string[] roleNames = new string[this._Roles.Count];
            for (int i = 0; i < roleNames.Length; i++)
            {
                roleNames[i] = this._Roles[i].Name;
            }
            return roleNames;
        }
        #endregion

        #region Permission Management
        public void AddPermission(string name, Permission newPermission)
        {
            if (!this._Roles.Contains(name))
            {
                throw new RoleNotFoundException(name);
            }
            Role role = this._Roles[name];
            if (role.IsReadOnly)
            {
                throw new RoleIsReadOnlyException(role.Name);
            }

            // Adds only when the permission is absent, so the role's list never gains a duplicate
            // through this method.
            System.Collections.Generic.ICollection<Permission> permissions =
                role.Permissions;

            if (!permissions.Contains(newPermission))
            {
                permissions.Add(newPermission);
            }
        }

        public void AddPermissions(string name, params Permission[] newPermissions)
        {
            if (!this._Roles.Contains(name))
            {
                throw new RoleNotFoundException(name);
            }

            Role role = this._Roles[name];
            if (role.IsReadOnly)
            {
                throw new RoleIsReadOnlyException(role.Name);
            }

            System.Collections.Generic.ICollection<Permission> permissions =
                this._Roles[name].Permissions;

            // Each candidate is checked after the earlier ones are added, so repeats inside
            // newPermissions are added only once.
            foreach (Permission permission in newPermissions)
            {
                if (!permissions.Contains(permission))
                {
                    permissions.Add(permission);
                }
            }
        }

        public void RemovePermission(string name, Permission permission)
        {
            if (!this._Roles.Contains(name))
            {
                throw new RoleNotFoundException(name);
            }

            Role role = this._Roles[name];
            if (role.IsReadOnly)
            {
                throw new RoleIsReadOnlyException(role.Name);
            }

            System.Collections.Generic.ICollection<Permission> permissions =
                role.Permissions;
            if (permissions.Contains(permission))
            {
                permissions.Remove(permission);
            }
        }

        public Permission[] GetPermissions(string name)
        {
            if (!this._Roles.Contains(name))
            {
                throw new RoleNotFoundException(name);
            }
            // ToArray returns a copy, so changing the returned array does not change the role.
            return this._Roles[name].Permissions.ToArray();
        }

        /// <summary>
        /// Replaces the whole permission list; unlike AddPermissions it adds the given values
        /// without filtering duplicates, and an empty array leaves the role with no permissions.
        /// </summary>
        public void UpdatePermissions(string name, params Permission[] permissions)
        {
            if (!this._Roles.Contains(name))
            {
                throw new RoleNotFoundException(name);
            }
            Role role = this._Roles[name];
            if (role.IsReadOnly)
            {
                throw new RoleIsReadOnlyException(role.Name);
            }

            System.Collections.Generic.ICollection<Permission> existingPermissions =
                role.Permissions;
            existingPermissions.Clear();
            foreach (Permission permission in permissions)
            {
                existingPermissions.Add(permission);
            }
        }

        /// <summary>
        /// Reads only, so read-only roles can be queried like any other.
        /// </summary>
        public bool RoleHasPermission(string name, Permission permission)
        {
            if (!this._Roles.Contains(name))
            {
                throw new RoleNotFoundException(name);
            }

            Role role = this._Roles[name];
            return role.Permissions.Contains(permission);
        }
        #endregion

        #region Serialization
        public void SaveRoles()
        {
            SerializationHelper.SerializeAsXml(this._RoleDataFileLocation, this._Roles, true);
        }

        /// <summary>
        /// With no file, the defaults are created and written at once. With a file that has no
        /// Administrator role, neither the upgrade nor the Administrator reset runs.
        /// </summary>
        public void LoadRoles()
        {
            if (File.Exists(this._RoleDataFileLocation))
            {
                this._Roles = SerializationHelper.DeserializeFromXml<RoleCollection>(this._RoleDataFileLocation);

                // Upgrade all roles by merging in newly added permissions if necessary
                if (this._Roles.Contains("Administrator"))
                {
                    this.UpgradeRoles();

                    // Ensure that the admin role hasn't been upgraded such that 
                    // new permissions are missing
                    this._Roles["Administrator"].Permissions.Clear();
                    // Clearing before AddRange gives Administrator exactly one entry per enum
                    // value, so Permission values added to the enum later reach it on the next
                    // load.
                    this._Roles["Administrator"].Permissions.AddRange(
                        (Permission[])Enum.GetValues(typeof(Permission)));
                }
            }
            else
            {
                this.CreateDefaultRoles();
            }
        }

        /// <summary>
        /// ViewProjects on Administrator serves as the marker. If it is missing, ViewProjects is
        /// added to every role without a duplicate check. This runs before LoadRoles resets
        /// Administrator, while Administrator still has its loaded permissions.
        /// </summary>
        private void UpgradeRoles()
        {
            // Check an early permission to see if we need to upgrade anything
            if (!this.RoleHasPermission("Administrator", Permission.ViewProjects))
            {
                // Add the missing ViewProjects permission to all roles
                foreach (Role role in this.GetRoles())
                {
                    role.Permissions.Add(Permission.ViewProjects);
                }
            }
        }
        #endregion

        #region Builtin Roles
        /// <summary>
        /// Creates Administrator (read-only, not default), BuildMaster (not default) and Standard
        /// (default), then saves them at once.
        /// </summary>
        private void CreateDefaultRoles()
        {
            // Create a default admin role
            Role adminRole = this.CreateRole("Administrator",
                "Default Administrative Role (Full Access, Read Only)", false, true);
            // Administrator is filled through its Permissions list directly, because
            // AddPermissions would throw RoleIsReadOnlyException for a read-only role.
            Permission[] permissions = (Permission[])Enum.GetValues(typeof(Permission));
            foreach (Permission p in permissions)
            {
                adminRole.Permissions.Add(p);
            }

            // Create a default role for creating (and also deleting and modifying)
            // build projects
            this.CreateRole("BuildMaster", "Default Role for Creating, Modifying and Deleting Build Projects", false);
            this.AddPermissions("BuildMaster",
                Permission.ViewProjects,
                Permission.CreateProjects,
                Permission.DeleteProjects,
                Permission.ModifyProjects,
                Permission.DefineVariable,
                Permission.UndefineVariable,
                Permission.ModifyDefinedVariables,
                Permission.CreateProjectsNotifications,
                Permission.DeleteProjectNotifications,
                Permission.ModifyProjectNotifications,
                Permission.ModifyProjectNotificationTemplates,
                Permission.CreateTriggers,
                Permission.DeleteTriggers,
                Permission.ModifyTriggers,
                Permission.CreateConditions,
                Permission.DeleteConditions,
                Permission.ModifyConditions,
                Permission.UploadProjectFiles,
                Permission.DownloadProjectFiles,
                Permission.DeleteProjectFiles,
                Permission.StartProjects,
                Permission.StopProjects,
                Permission.ModifyProjectAccess,
                Permission.DeleteProjectHistory
            );

            // Create a default role where the only thing they can do
            // is download build results and start the build projects they're
            // allocated
            this.CreateRole("Standard", "Default Role For Using Build Projects", true);
            // Standard is the only built-in role created with isDefault true.
            this.AddPermissions("Standard",
                Permission.ViewProjects,
                Permission.DownloadProjectFiles,
                Permission.StartProjects,
                Permission.StopProjects);

            // Save the roles we've just created
            this.SaveRoles();
        }
        #endregion
    }
}
