using System;
using System.IO;
using System.Xml;
using System.Collections.Generic;
using SolviRia.FinalBuilderServer.Management.Authentication;
using SolviRia.FinalBuilderServer.Management.Roles;
using System.Diagnostics;

namespace SolviRia.FinalBuilderServer.Management.Users
{
    /// <summary>
    /// A user provider that maintains user data in an XML file.
    /// </summary>
    internal class XmlUserProvider : IUserProvider
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="XmlUserProvider"/> class.
        /// </summary>
        /// <param name="dataFilePath">The data file path.</param>
        public XmlUserProvider(string dataFilePath)
        {
            // The file is not read here. The collection stays empty until LoadUsers runs.
            this._UserDataFileLocation = dataFilePath;
            this._Users = new UserCollection();
        }

        private readonly string _UserDataFileLocation;
        private UserCollection _Users;

        /// <summary>
        /// Called when a user is deleted.
        /// </summary>
        protected void OnUserDeleted(User user)
        {
            if (UserDeleted != null)
                UserDeleted(this, new UserEventArgs(user));
        }

        /// <summary>
        /// Called when a user is changed.
        /// </summary>
        /// <param name="oldUsername">The old username.</param>
        /// <param name="user">The user.</param>
        protected void OnUserChanged(string oldUsername, User user)
        {
            if (UserChanged != null)
                UserChanged(this, new UserChangedEventArgs(oldUsername, user));
        }

        /// <summary>
        /// Occurs when a user is deleted.
        /// </summary>
        public event EventHandler<UserEventArgs> UserDeleted;

        /// <summary>
        /// Occurs when a user is changed.
        /// </summary>
        public event EventHandler<UserChangedEventArgs> UserChanged;

        /// <summary>
        /// Creates a new user with the specified properties.
        /// </summary>
        /// <param name="username">The username.</param>
        /// <param name="method">The method.</param>
        /// <param name="name">The name.</param>
        /// <param name="email">The email.</param>
        /// <param name="phone">The phone.</param>
        /// <param name="description">The description.</param>
        public void CreateUser(string username, AuthenticationMethod method, string name, string email, string phone, string description)
        {
            // The duplicate check uses the collection's key comparer, the same rule that lookups
            // use.
            if (this._Users.Contains(username))
            {
                throw new UsernameNotAvailableException(
                    string.Format("Cannot create new user with username '{0}' as the username is already in use by another user.", username),
                    username);
            }

            // User.Create picks the concrete subclass from the authentication method.
            User user = User.Create(method);

            user.Username = username;
            user.FullName = name;
            user.Email = email;
            user.PhoneNumber = phone;
            user.Description = description;

            // Nothing is written to disk here. Changes persist only when SaveUsers is called.
            _Users.Add(user);
        }

        /// <summary>
        /// Updates the the existing user with the specified username.
        /// </summary>
        /// <param name="existingUsername">The existing username.</param>
        /// <param name="username">The username.</param>
        /// <param name="method">The method.</param>
        /// <param name="name">The name.</param>
        /// <param name="email">The email.</param>
        /// <param name="phone">The phone.</param>
        /// <param name="description">The description.</param>
        public void UpdateUser(string existingUsername, string username, AuthenticationMethod method, string name, string email, string phone, string description)
        {
            if (!this._Users.Contains(existingUsername))
                throw new UserNotFoundException(existingUsername);

            // Keeping the same name with a different letter case is not treated as taken, so such
            // a rename goes ahead.
            if (!string.Equals(existingUsername, username, StringComparison.InvariantCultureIgnoreCase) && this._Users.Contains(username))
            {
                throw new UsernameNotAvailableException(
                    string.Format("Could not update user '{0}' as the requested username '{1}' is already in use by another user.", existingUsername, username),
                    username);
            }

            // Changing the method replaces the object with a converted one. This runs before the
            // rename because the lookup here still uses existingUsername.
            if (this._Users[existingUsername].Method != method)
            {
                User newUser = this._Users[existingUsername].ConvertTo(method);

                // Removing and re-adding puts the converted object under the key taken from its
                // own Username.
                this._Users.Remove(existingUsername);
                this._Users.Add(newUser);
            }

            // A rename that differs only in letter case still updates the key and the stored name.
            if (string.Compare(existingUsername, username, true) != 0)
            {
                _Users.UpdateUsername(existingUsername, username);
            }

            // The lookup uses the new name, because any rename above has already moved the key.
            User exUser = _Users[username];
            exUser.Email = email;
            exUser.FullName = name;
            exUser.PhoneNumber = phone;
            exUser.Description = description;

            // let interested parties know.
            OnUserChanged(existingUsername, exUser);
        }
        /// <summary>
        /// Sets the password to the specified user.
        /// </summary>
        /// <param name="username">The username.</param>
        /// <param name="password">The password.</param>
        public void SetPassword(string username, string password)
        {
            if (!_Users.Contains(username))
                throw new UserNotFoundException(username);

            // The cast yields null for non-standard users, and the next check turns that into
            // UserTypeInvalidException.
            StandardUser user = this._Users[username] as StandardUser;

            if (user == null)
                throw new UserTypeInvalidException("Passwords can only be set on users that use the standard authentication method");

            // Only the encrypted form is stored. The plain password never reaches the collection.
            user.Password = EncryptionHelper.EncryptString(password);
        }

        /// <summary>
        /// Sets the domain to the specified user.
        /// </summary>
        /// <param name="username">The username.</param>
        /// <param name="domain">The domain.</param>
        public void SetDomain(string username, string domain)
        {
            if (!_Users.Contains(username))
                throw new UserNotFoundException(username);

            // Only Active Directory users carry a domain, and other kinds are rejected below.
            ActiveDirectoryUser user = this._Users[username] as ActiveDirectoryUser;

            if (user == null)
                throw new UserTypeInvalidException("Domains can only be set on users that use the active directory authentication method");

            user.Domain = domain;
        }

        /// <summary>
        /// Assigns the role to the specified user on all servers.
        /// </summary>
        /// <param name="username">The username.</param>
        /// <param name="role">The role.</param>
        public void AssignRole(string username, string role)
        {
            if (!_Users.Contains(username))
                throw new UserNotFoundException(username);

            // The role is granted across all servers, not just one.
            _Users[username].Roles.AddRoleAllServers(role);
        }

        /// <summary>
        /// Removes the role from the specified user on all servers.
        /// </summary>
        /// <param name="username">The username.</param>
        /// <param name="role">The role.</param>
        public void RemoveRole(string username, string role)
        {
            if (!_Users.Contains(username))
                throw new UserNotFoundException(username);

            _Users[username].Roles.RemoveRole(role);
        }

        /// <summary>
        /// Updates the roles assigned to the specified user.
        /// </summary>
        /// <param name="username">The username.</param>
        /// <param name="roles">The roles.</param>
        public void UpdateRoles(string username, IEnumerable<RoleForServers> roles)
        {
            if (!_Users.Contains(username))
                throw new UserNotFoundException(username);

            User user = _Users[username];

            // This replaces the roles outright. An empty sequence leaves the user with no roles.
            user.Roles.Clear();
            foreach (RoleForServers role in roles)
            {
                user.Roles.Add(role);
            }
        }

        /// <summary>
        /// Removes the specified role for all users.
        /// </summary>
        /// <param name="roleName">Name of the role.</param>
        public void RemoveRoles(string roleName)
        {
            // A user who lacks the role is skipped, so missing roles cause no error.
            foreach (User user in _Users)
            {
                if (user.Roles.ContainsRole(roleName))
                    user.Roles.RemoveRole(roleName);
            }
        }

        /// <summary>
        /// Renames the roles asigned to each user.
        /// </summary>
        /// <param name="existingRoleName">The existing role name.</param>
        /// <param name="roleName">The new name.</param>
        public void RenameRoles(string existingRoleName, string roleName)
        {
            foreach (User user in _Users)
            {
                if (user.Roles.ContainsRole(existingRoleName))
                    user.Roles.RenameRole(existingRoleName, roleName);
            }
        }

        /// <summary>
        /// Deletes the specified user.
        /// </summary>
        /// <param name="username">The username.</param>
        public void DeleteUser(string username)
        {
            if (!_Users.Contains(username))
                throw new UserNotFoundException(username);

            // The object is taken before removal so listeners still receive it afterwards.
            User user = _Users[username];
            _Users.Remove(user);

            // Let interested parties know,
            OnUserDeleted(user);
        }

        /// <summary>
        /// Gets the specified user.
        /// </summary>
        /// <param name="username">The username.</param>
        /// <returns></returns>
        public User GetUser(string username)
        {
            if (!_Users.Contains(username))
                throw new UserNotFoundException(username);

            return (_Users[username]);
        }

        /// <summary>
        /// Gets all users.
        /// </summary>
        /// <returns></returns>
        public User[] GetUsers()
        {
            // The result is a snapshot array. Later changes to the collection do not show in it.
            User[] users = new User[_Users.Count];

            for (int i = 0; i < _Users.Count; i++)
                users[i] = _Users[i];

            return users;
        }

        /// <summary>
        /// Determines whether the specified user exists.
        /// </summary>
        /// <param name="username">The username.</param>
        /// <returns>
        /// 	<c>true</c> if user [exists] the specified username; otherwise, <c>false</c>.
        /// </returns>
        public bool Exists(string username)
        {
            // Null or empty names return false here instead of reaching the collection.
            if (string.IsNullOrEmpty(username))
                return false;

            return _Users.Contains(username);
        }

        /// <summary>
        /// Determines whether the specified user is active.
        /// </summary>
        /// <param name="username">The username.</param>
        /// <returns>
        /// 	<c>true</c> if active user [exists] the specified username; otherwise, <c>false</c>.
        /// </returns>
        public bool IsUserActive(string username)
        {
            if (!_Users.Contains(username))
                throw new UserNotFoundException(username);

            return _Users[username].IsActive;
        }

        /// <summary>
        /// Resets users to active / inactive until the number of active users
        /// satisfies the specified count.
        /// </summary>
        public void ResetActiveUsers(int count)
        {
            // ignoreAdmin indicates wether or not we are still over the active limit after skipping admins.
            bool ignoreAdmin = false;

            // Deactivation order follows collection order. Example: with a limit of 2 and 4 active
            // users, where 1 is an admin, the first pass deactivates non-admins until 2 remain
            // active.
            while (_Users.Active > count)
            {
                foreach (User user in _Users)
                {
                    // skip admins
                    if (!ignoreAdmin && user.Roles.ContainsRole("Administrator"))
                        continue;

                    // see if we can actually do anything
                    if (_Users.Active <= count)
                        return;

                    SetUserState(user.Username, false);
                }
                // After one full pass that still leaves too many active users, later passes
                // include administrators.
                ignoreAdmin = true;
            }
        }

        /// <summary>
        /// Gets a count of the number of active users
        /// </summary>
        public int ActiveUserCount
        {
            // This gives the same result as UserCollection.Active.
            get
            {
                int count = 0;
                foreach (User user in _Users)
                    count += user.IsActive ? 1 : 0;

                return count;
            }
        }

        /// <summary>
        /// Gets the number of users in the collection
        /// </summary>
        public int UserCount
        {
            get { return _Users.Count; }
        }

        /// <summary>
        /// Sets the state of the specified user.
        /// </summary>
        /// <param name="username">The username.</param>
        /// <param name="isActive">if set to <c>true</c> [is active].</param>
        public void SetUserState(string username, bool isActive)
        {
            if (!this._Users.Contains(username))
                throw new UserNotFoundException(username);

            _Users[username].IsActive = isActive;
        }

        /// <summary>
        /// Loads users from the storage location.
        /// </summary>
        public void LoadUsers(int? maxActiveUsers)
        {
            // A missing file means first run: only then is the default admin created and saved.
            if (File.Exists(_UserDataFileLocation))
            {
                try
                {
                    // The known subclasses must be listed so the serializer can read and write
                    // mixed user kinds.
                    _Users = SerializationHelper.DeserializeFromXml<UserCollection>(_UserDataFileLocation, typeof(StandardUser), typeof(ActiveDirectoryUser));
                }
                catch
                {
                    // If the file is unreadable and not in the old format, the error is rethrown
                    // and the in-memory collection is left as it was.
                    if (CanUpgrade())
                    {
                        PerformUpgrade();
                    }
                    else
                    {
                        throw;
                    }
                }

                // The active limit is applied on every load of an existing file, including after
                // an upgrade.
                if (maxActiveUsers.HasValue)
                    ResetActiveUsers(maxActiveUsers.Value);
            }
            else
            {
                // Order matters: the user must exist before the role, password and state can be
                // set, since each of those throws UserNotFoundException otherwise.
                CreateUser("admin", Authentication.AuthenticationMethod.Standard, "Administrator", string.Empty, string.Empty, "Default administrator account");

                AssignRole("admin", "Administrator");

                SetPassword("admin", "admin");
                SetUserState("admin", true);

                // The default account is saved at once, so the next start finds the file and skips
                // this branch.
                this.SaveUsers();
            }
        }

        /// <summary>
        /// Saves users to the storage location.
        /// </summary>
        public void SaveUsers()
        {
            SerializationHelper.SerializeAsXml<UserCollection>(_UserDataFileLocation, _Users, true, typeof(StandardUser), typeof(ActiveDirectoryUser));
        }

        /// <summary>
        /// The file counts as old-format when it has at least one UserDef entry under
        /// ArrayOfUserDef.
        /// </summary>
        private bool CanUpgrade()
        {
            XmlDocument doc = new XmlDocument();
            try
            {
                doc.Load(this._UserDataFileLocation);
                return (doc.SelectNodes("/ArrayOfUserDef/UserDef").Count > 0);
            }
            catch (XmlException)
            {
                // Only XML parse errors return false. I/O errors while loading the file still
                // propagate.
                return false;
            }
        }

        private void PerformUpgrade()
        {
            XmlDocument doc = new XmlDocument();

            doc.Load(this._UserDataFileLocation);

            // The original file is copied beside itself with the extension .upgraded before
            // SaveUsers overwrites it. An existing copy is replaced.
            File.Copy(this._UserDataFileLocation, Path.ChangeExtension(_UserDataFileLocation, ".upgraded"), true);

            foreach (XmlNode node in doc.SelectNodes("/ArrayOfUserDef/UserDef"))
            {
                // LoginID, UserName, Password, IsAdmin and IsInactive are required. A missing one
                // makes SelectSingleNode return null and the access throws.
                string loginID = node.SelectSingleNode("LoginID").InnerText;
                string name = node.SelectSingleNode("UserName").InnerText;
                string email = GetNodeText(node.SelectSingleNode("Email"), string.Empty);
                string phone = GetNodeText(node.SelectSingleNode("PhoneNumber"), string.Empty);
                string description = GetNodeText(node.SelectSingleNode("Description"), string.Empty);
                // The old password is decrypted and then re-encrypted by SetPassword in the
                // current scheme.
                string password = EncryptionHelper.DecryptPlainString(node.SelectSingleNode("Password").InnerText);

                bool isAdmin = Convert.ToBoolean(node.SelectSingleNode("IsAdmin").InnerText);
                // The old format stores an inactive flag, so it is negated to get the active
                // state.
                bool isActive = !Convert.ToBoolean(node.SelectSingleNode("IsInactive").InnerText);

                // CreateUser throws on a duplicate LoginID, which aborts the rest of the upgrade
                // before anything is saved.
                CreateUser(loginID, Authentication.AuthenticationMethod.Standard, name, email, phone, description);
                SetPassword(loginID, password);
                SetUserState(loginID, isActive);

                // Every upgraded user gets the Standard role. Former admins also get
                // Administrator.
                AssignRole(loginID, "Standard");
                if (isAdmin)
                    AssignRole(loginID, "Administrator");

                Trace.WriteLine("Upgraded User: " + loginID);
            }

            // The save replaces the old-format file with the new format, so the upgrade does not
            // run again.
            SaveUsers();
        }

        /// <summary>
        /// Returns the fallback when an optional element is absent.
        /// </summary>
        private static string GetNodeText(XmlNode node, string alternative)
        {
            if (node != null)
                return node.InnerText;
            else
                return alternative;
        }
    }
}
