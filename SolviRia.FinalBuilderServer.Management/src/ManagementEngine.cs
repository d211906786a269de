/*
 * Builds the management back end: one XML-file-backed provider each for licences, profiles, roles
 * and users, plus authentication and authorization managers that share the user provider
 * (authorization also uses the role provider). The service directory registers five service
 * interfaces with their implementations and is opened only at the end of Start and closed at the
 * start of Stop. Start must follow construction, because until it runs every provider holds only
 * its empty initial state. User rename and delete events are routed to the profile provider so
 * profiles stay keyed by current usernames. The static ResetConfiguration and ResetUser work on
 * the same data files without needing an engine instance.
 */
using System;

using SolviRia.FinalBuilderServer.Management.Licensing;
using SolviRia.FinalBuilderServer.Management.Profiles;
using SolviRia.FinalBuilderServer.Management.Roles;
using SolviRia.FinalBuilderServer.Management.Users;
using SolviRia.FinalBuilderServer.Management.Authentication;
using SolviRia.FinalBuilderServer.Management.Remoting;
using System.IO;
using SolviRia.FinalBuilderServer.Management.Authorization;

namespace SolviRia.FinalBuilderServer.Management
{
    internal class ManagementEngine
    {
        /// <summary>
        /// Holds the interface-to-implementation registrations made in the constructor; Start opens
        /// the external services through it and Stop closes them.
        /// </summary>
        private readonly ServiceDirectory _services;

        private readonly IProfileProvider _ProfileProvider;
        private readonly IRoleProvider _RoleProvider;
        private readonly IUserProvider _UserProvider;
        private readonly ILicenseProvider _LicenseProvider;
        private readonly AuthenticationManager _Authentication;
        private readonly AuthorizationManager _Authorization;

        /// <summary>
        /// The four data file paths are static so the static ResetConfiguration and ResetUser can
        /// reach the same files as a running engine's providers.
        /// </summary>
        private static readonly string _RoleDataFileLocation = Path.Combine(ApplicationConfiguration.ApplicationDataPath, "FBRoles.xml");
        private static readonly string _ProfileDataFileLocation = Path.Combine(ApplicationConfiguration.ApplicationDataPath, "FBProfiles.xml");
        private static readonly string _UserDataFileLocation = Path.Combine(ApplicationConfiguration.ApplicationDataPath, "FBUsers.xml");
        private static readonly string _LicenseDataFileLocation = Path.Combine(ApplicationConfiguration.ApplicationDataPath, "FBLicensing.xml");

        internal ManagementEngine()
        {
            this._services = new ServiceDirectory();
            this._services.Register<IAuthenticationService, AuthenticationService>();
            this._services.Register<IAuthorizationService, AuthorizationService>();
            this._services.Register<ILicenseService, LicenseService>();
            this._services.Register<IProfileService, ProfileService>();
            this._services.Register<IUsersService, UsersService>();

            // Create license
            this._LicenseProvider = new XmlLicenseProvider(_LicenseDataFileLocation);

            // Create profile provider
            this._ProfileProvider = new XmlProfileProvider(_ProfileDataFileLocation);

            // Create role provider
            this._RoleProvider = new XmlRoleProvider(_RoleDataFileLocation);

            // Create user provider
            this._UserProvider = new XmlUserProvider(_UserDataFileLocation);

            // Create authentication and authorization handlers
            this._Authentication = new AuthenticationManager(this._UserProvider);
            this._Authorization = new AuthorizationManager(this._UserProvider, this._RoleProvider);

            // Handle related events such as changes of username and deletion of a user
            this._UserProvider.UserChanged += new EventHandler<UserChangedEventArgs>(UserProvider_UserChanged);
            this._UserProvider.UserDeleted += new EventHandler<UserEventArgs>(UserProvider_UserDeleted);
        }

        /// <summary>
        /// Removes the deleted user's profile; the profile provider's delete removes by key, so a
        /// user with no profile is simply ignored.
        /// </summary>
        private void UserProvider_UserDeleted(object sender, UserEventArgs e)
        {
            this.ProfileProvider.DeleteProfile(e.User.Username);
        }

        /// <summary>
        /// Rekeys the profile from the old name to the new one; ProfileCollection.MoveProfile does
        /// nothing when no profile exists under the old name.
        /// </summary>
        private void UserProvider_UserChanged(object sender, UserChangedEventArgs e)
        {
            this.ProfileProvider.MoveProfile(e.OldUsername, e.User.Username);
        }


        #region Internals
        internal IProfileProvider ProfileProvider
        {
            get { return this._ProfileProvider; }
        }

        internal IRoleProvider RoleProvider
        {
            get { return this._RoleProvider; }
        }

        internal IUserProvider UserProvider
        {
            get { return this._UserProvider; }
        }

        internal ILicenseProvider LicenseProvider
        {
            get { return this._LicenseProvider; }
        }

        internal AuthenticationManager Authentication
        {
            get { return this._Authentication; }
        }

        internal AuthorizationManager Authorization
        {
            get { return this._Authorization; }
        }
        #endregion

        /// <summary>
        /// Loads in dependency order: licences come first so UserLicenseCount reflects the licence
        /// file by the time users are loaded.
        /// </summary>
        internal void Start()
        {
            // Load the license data
            this._LicenseProvider.LoadLicenses();

            // Load the default role (in case we need to create a new 
            // user) then load the Users
            this._RoleProvider.LoadRoles();
            // Passes one more than the licensed user count, e.g. 5 licensed users gives 6.
            this._UserProvider.LoadUsers(this._LicenseProvider.UserLicenseCount + 1);
            this._ProfileProvider.LoadProfiles();

            // Fire up the external service interface
            this._services.OpenExternalServices();
        }

        /// <summary>
        /// Services are closed before the save, so SaveConfiguration runs only after the external
        /// service interface has been shut down.
        /// </summary>
        internal void Stop()
        {
            // Shut down the external service interface
            this._services.CloseExternalServices();

            // Save the configuration
            this.SaveConfiguration();
        }

        /// <summary>
        /// Writes licences, roles, users and profiles in that order; an exception from one provider
        /// stops the later files from being written.
        /// </summary>
        internal void SaveConfiguration()
        {
            System.Diagnostics.Trace.WriteLine("Saving configuration...");

            this._LicenseProvider.SaveLicenses();
            this._RoleProvider.SaveRoles();
            this._UserProvider.SaveUsers();
            this._ProfileProvider.SaveProfiles();

        }

        /// <summary>
        /// Deletes each of the four data files that exists and skips any that are missing; on the
        /// next Start, LoadRoles finds no role file and recreates the built-in roles.
        /// </summary>
        internal static void ResetConfiguration()
        {
            if (File.Exists(ManagementEngine._RoleDataFileLocation))
            {
                File.Delete(ManagementEngine._RoleDataFileLocation);
            }

            if (File.Exists(ManagementEngine._ProfileDataFileLocation))
            {
                File.Delete(ManagementEngine._ProfileDataFileLocation);
            }

            if (File.Exists(ManagementEngine._UserDataFileLocation))
            {
                File.Delete(ManagementEngine._UserDataFileLocation);
            }

            if (File.Exists(ManagementEngine._LicenseDataFileLocation))
            {
                File.Delete(ManagementEngine._LicenseDataFileLocation);
            }
        }

        /// <summary>
        /// Works on its own XmlUserProvider read straight from the user file, separate from any
        /// engine instance's in-memory users, and saves the result back to that file.
        /// </summary>
        public static void ResetUser(string username, string password)
        {
            // This is intentionally clumsy.  It's meant to be something that only an administrator can do,
            // and not by some random user

            // Load the users up
            XmlUserProvider _userProvider = new XmlUserProvider(ManagementEngine._UserDataFileLocation);
            // Loads users with a null argument instead of the licence-derived count that Start
            // uses.
            _userProvider.LoadUsers(null);

            // Reassign the specified user to be administrator
            _userProvider.AssignRole(username, "Administrator");

            // And set the password
            _userProvider.SetPassword(username, password);

            // Save changes
            _userProvider.SaveUsers();
        }
    }
}
