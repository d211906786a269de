using System;
using System.Collections.ObjectModel;
using SolviRia.FinalBuilderServer.Management.Authentication;
using SolviRia.FinalBuilderServer.Management.Roles;

namespace SolviRia.FinalBuilderServer.Management.Users
{
    /// <summary>
    /// Maintains a collection of user objects that can be looked up 
    /// by their username.
    /// </summary>
    /// <seealso cref="User"/>
    [Serializable()]
    public class UserCollection : KeyedCollection<string, Users.User>
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="UserCollection"/> class.
        /// </summary>
        public UserCollection()
            : base(new CaseInsensitiveKeyComparer())
        {
        }

        /// <summary>
        /// When implemented in a derived class, extracts the key from the specified element.
        /// </summary>
        /// <param name="item">The element from which to extract the key.</param>
        protected override string GetKeyForItem(User item)
        {
            // The username is the lookup key. Changing Username directly leaves the stored key
            // stale, so renames must go through UpdateUsername.
            return item.Username;
        }

        /// <summary>
        /// Called by a UserProvider when a user's username is update so the user can addecquately modify its indexing key.
        /// </summary>
        /// <param name="existingUsername">The existing username.</param>
        /// <param name="username">The new username.</param>
        public void UpdateUsername(string existingUsername, string username)
        {
            // An unknown existing username is silently ignored, and no exception is raised.
            if (Contains(existingUsername))
            {
                User user = this[existingUsername];
                // The key is moved before the property is set. The collection then re-indexes the
                // same object under the new name while the old entry can still be found.
                ChangeItemKey(user, username);
                user.Username = username;
            }
        }

        /// <summary>
        /// Gets the number of users who are active within the collection
        /// </summary>
        /// <value>The active count.</value>
        public int Active
        {
            // This recounts on every read, so a loop that tests it each pass costs one full scan
            // per test.
            get
            {
                int count = 0;
                foreach (Users.User user in this)
                    if (user.IsActive) count++;

                return count;
            }
        }
    }
}
