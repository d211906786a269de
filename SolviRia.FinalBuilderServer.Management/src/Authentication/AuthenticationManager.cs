/*
 * Issues and checks login tokens for management clients. Authenticate first confirms that the user
 * is active. It then hands the password to the provider registered for the user's authentication
 * method, stores a record keyed by a new Guid, and returns that Guid's string form as the token.
 * IsAuthenticated and GetUsername later look the token up in the same keyed collection, and every
 * access to that collection goes through _recordLock. A record stays valid while it has been used
 * within the last seven days, but expired records are only purged at the start of the next
 * Authenticate call.
 */
using System;
using System.Diagnostics;
using System.Linq;
using System.Collections.Generic;
using SolviRia.FinalBuilderServer.Management.Users;
using SolviRia.FinalBuilderServer.Management.Authentication.Providers;

namespace SolviRia.FinalBuilderServer.Management.Authentication
{
    public class AuthenticationManager
    {
        private IUserProvider _UserProvider;
        /// <summary>
        /// One provider per authentication method, filled in the constructor; a user whose Method
        /// has no entry here cannot log in.
        /// </summary>
        private Dictionary<AuthenticationMethod, IAuthenticationProvider> _AuthenticationProviders;
        /// <summary>
        /// Live records keyed by their Guid; every read and change of this collection in this class
        /// happens inside lock (_recordLock).
        /// </summary>
        private AuthenticationRecordCollection _AuthenticationRecords;
        private object _recordLock = new object();

        internal AuthenticationManager(IUserProvider userProvider)
        {
            _AuthenticationRecords = new AuthenticationRecordCollection();
            _UserProvider = userProvider;
            _AuthenticationProviders = new Dictionary<AuthenticationMethod, IAuthenticationProvider>();
            _AuthenticationProviders.Add(AuthenticationMethod.Standard, new StandardAuthenticationProvider());
            _AuthenticationProviders.Add(AuthenticationMethod.ActiveDirectory, new ActiveDirectoryAuthenticationProvider());
        }

        public string Authenticate(MachineIdentifier clientId, User user, string password, MachineIdentifier buildMachineId)
        {
            lock (_recordLock)
            {
                // Purging here keeps the collection from growing with sessions nobody revisits,
                // because IsAuthenticated only refuses expired records and does not remove them.
                _AuthenticationRecords.RemoveExpiredRecords();
            }

            string result = string.Empty;

            // Inactive users fail before any password check; UserInactiveException derives from
            // UserNotAuthenticatedException, so callers catching the latter also see this case.
            if (!_UserProvider.IsUserActive(user.Username))
            {
                throw new UserInactiveException();
            }

            bool authenticated = false;

            if (!_AuthenticationProviders.ContainsKey(user.Method))
            {
                throw new ManagementException(String.Format("No provider has been registered to authenticate {0} users", user.Method));
            }

            // The provider returns false for a wrong password; a user object of the wrong type for
            // its method makes the provider throw ArgumentException instead.
            authenticated = _AuthenticationProviders[user.Method].Authenticate(user, password);

            if (!authenticated)
            {
                throw new UserNotAuthenticatedException();
            }

            AuthenticationRecord record = new AuthenticationRecord(clientId, user.Username, buildMachineId);
            lock (_recordLock)
            {
                // Anonymous clients (null or empty IP) skip duplicate removal, so each of their
                // logins adds another record that lives until it expires.
                if (!record.ClientId.IsAnonymous)
                {
                    // Drops this user's older tokens for the same build machine that came from a
                    // different client, so each user keeps one client session per build machine.
                    _AuthenticationRecords.RemoveDuplicateRecords(record);
                }
                
                _AuthenticationRecords.Add(record);
            }
            
            // The token is the Guid's default string form, hyphenated hex digits, which
            // IsAuthenticated and GetUsername parse back with the Guid constructor.
            result = record.Id.ToString();
            Trace.WriteLine(string.Format("Authenticated: {0}", user.Username));

            return result;
        }

        /// <summary>
        /// Returns true only for a well-formed token whose record exists, whose user still exists
        /// and which has not expired. A successful check refreshes LastAccessedDate, which gives a
        /// sliding seven-day window. Null, empty or unparseable tokens return false without taking
        /// the lock.
        /// </summary>
        public bool IsAuthenticated(string authenticationToken)
        {
            if (!string.IsNullOrEmpty(authenticationToken))
            {
                Guid authenticationKey;
                //Incase the authentication token isn't a valid guid
                try
                {
                    authenticationKey = new Guid(authenticationToken);
                }
                catch (FormatException)
                {
                    return false;
                }

                lock (_recordLock)
                {
                    if (_AuthenticationRecords.Contains(authenticationKey))
                    {
                        AuthenticationRecord record = _AuthenticationRecords[authenticationKey];

                        if (!_UserProvider.Exists(record.Username))
                        {
                            // A record whose user has been deleted is discarded at once, so the
                            // token stays invalid even if a user with that name is created again
                            // later.
                            _AuthenticationRecords.Remove(record);
                            return false;
                        }

                        if (!record.IsExpired)
                        {
                            // Example: a token last used six days ago is accepted here and gets
                            // another seven days counted from now.
                            record.LastAccessedDate = DateTime.Now;
                            return true;
                        }
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Unlike IsAuthenticated, this checks only that the record is present, not its expiry or
        /// whether the user still exists; a token that is not a Guid makes the Guid constructor
        /// throw rather than return false.
        /// </summary>
        public string GetUsername(string authenticationToken)
        {
            Guid authenticationKey = new Guid(authenticationToken);
            lock (_recordLock)
            {
                if (!_AuthenticationRecords.Contains(authenticationKey))
                {
                    throw new UserNotAuthenticatedException();
                }

                return _AuthenticationRecords[authenticationKey].Username;
            }
        }

        /// <summary>
        /// Returns true only when a user named admin exists, is an active standard user, and the
        /// standard provider accepts the password admin for it; any other user type yields false
        /// through the as cast.
        /// </summary>
        public bool HasDefaultUser()
        {
            if (!_UserProvider.Exists("admin"))
            {
                return false;
            }

            StandardUser user = _UserProvider.GetUser("admin") as StandardUser;

            if (user == null || !user.IsActive)
            {
                return false;
            }

            return _AuthenticationProviders[AuthenticationMethod.Standard].Authenticate(user, "admin");
        }
    }

    /// <summary>
    /// Records keyed by Id through GetKeyForItem, so Contains, the indexer and Remove all work by
    /// token Guid.
    /// </summary>
    class AuthenticationRecordCollection : System.Collections.ObjectModel.KeyedCollection<Guid, AuthenticationRecord>
    {
        public AuthenticationRecordCollection()
        {

        }

        protected override Guid GetKeyForItem(AuthenticationRecord item)
        {
            return item.Id;
        }

        internal void RemoveExpiredRecords()
        {
            // Matches are gathered first and removed afterwards, because removing items while
            // enumerating the collection would throw.
            List<AuthenticationRecord> expiredItems = new List<AuthenticationRecord>();

            foreach (var item in this)
            {
                if (item != null && item.IsExpired)
                {
                    expiredItems.Add(item);
                }
            }

            foreach (var record in expiredItems)
            {
                Trace.WriteLine(string.Format("Removing Authentication Record: {0}", record));
                this.Remove(record);
            }
        }

        internal void RemoveDuplicateRecords(AuthenticationRecord newRecord)
        {
            List<AuthenticationRecord> expiredItems = new List<AuthenticationRecord>();

            foreach (var item in this)
            {
                if (!item.ClientId.IsAnonymous)
                {
                    if (String.Equals(item.Username, newRecord.Username, StringComparison.InvariantCultureIgnoreCase))
                    {
                        if (item.BuildMachineId.Equals(newRecord.BuildMachineId))
                        {
                            if (!item.ClientId.Equals(newRecord.ClientId))
                            {
                                expiredItems.Add(item);
                            }
                        }
                    }
                }
            }

            foreach (var item in expiredItems)
            {
                Remove(item);
            } 
        }
    }

    /// <summary>
    /// One issued session: its token Id, the user name, and the client and build machine it was
    /// issued for; both timestamps use local time from DateTime.Now.
    /// </summary>
    class AuthenticationRecord
    {
        private Guid _Id;
        private string _Username;
        private DateTime _AuthenticationDate;
        private DateTime _LastAccessedDate;

        public MachineIdentifier ClientId { get; set; }
        public MachineIdentifier BuildMachineId { get; set; }

        public AuthenticationRecord(MachineIdentifier clientId, string username, MachineIdentifier buildMachineId)
        {
            _Username = username;
            _Id = Guid.NewGuid();
            _AuthenticationDate = DateTime.Now;
            _LastAccessedDate = DateTime.Now;
            ClientId = clientId;
            BuildMachineId = buildMachineId;
        }

        public Guid Id
        {
            get
            {
                return _Id;
            }
            set
            {
                _Id = value;
            }
        }

        public string Username
        {
            get
            {
                return _Username;
            }
            set
            {
                _Username = value;
            }
        }

        public DateTime AuthenticationDate
        {
            get
            {
                return _AuthenticationDate;
            }
            set
            {
                _AuthenticationDate = value;
            }
        }

        public DateTime LastAccessedDate
        {
            get
            {
                return _LastAccessedDate;
            }
            set
            {
                _LastAccessedDate = value;
            }
        }

        public override string ToString()
        {
            return _Id.ToString();
        }

        /// <summary>
        /// True once LastAccessedDate lies more than seven days before now; for example, a last
        /// access eight days ago gives true and six days ago gives false.
        /// </summary>
        public bool IsExpired
        {
            get
            {
                return _LastAccessedDate < DateTime.Now.AddDays(-7);
            }
        }
    }
}
