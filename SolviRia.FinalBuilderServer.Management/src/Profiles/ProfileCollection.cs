/*
 * Holds profiles keyed by username with a case-insensitive comparer, so "Bob" and "bob" name the
 * same profile; MoveProfile rekeys an existing profile and does nothing for an unknown old name.
 */
using System;
using System.Collections.ObjectModel;

namespace SolviRia.FinalBuilderServer.Management.Profiles
{
    [Serializable]
    public class ProfileCollection : KeyedCollection<string, Profile>
    {

        public ProfileCollection()
            : base(new CaseInsensitiveKeyComparer())
        {
        }

        #region KeyedCollection Implementation

        /// <summary>
        /// Gets the key for the user from the back collection
        /// </summary>
        protected override string GetKeyForItem(Profile item)
        {
            return item.Username;
        }

        #endregion

        public void MoveProfile(string oldUsername, string newUsername)
        {
            if (this.Contains(oldUsername))
            {
                Profile profile = this[oldUsername];
                // ChangeItemKey must run before Username is changed, because it finds the item's
                // current key through GetKeyForItem; it throws if the new name already keys
                // another profile.
                this.ChangeItemKey(profile, newUsername);
                profile.Username = newUsername;
            }
        }

    }
}
