using System;
using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;

namespace SolviRia.FinalBuilderServer.Management.Profiles
{
    /// <summary>
    /// In-memory profiles, read from and written to one XML file. Nothing is written until
    /// SaveProfiles runs.
    /// </summary>
    class XmlProfileProvider : IProfileProvider
    {
        private readonly string _ProfileDataFileLocation;

        private ProfileCollection _Profiles;

        public XmlProfileProvider(string dataFilePath)
        {
            this._ProfileDataFileLocation = dataFilePath;
            this._Profiles = new ProfileCollection();
        }

        /// <summary>
        /// Create a user profile
        /// </summary>
        /// <param name="username">New username</param>
        public void CreateProfile(string username)
        {
            // Usernames are compared case-insensitively, so differing only in case still counts as
            // a duplicate.
            if (this._Profiles.Contains(username))
            {
                throw new ArgumentException("Cannot create a profile for the " + 
                    "specified username as a profile already exists");
            }

            this._Profiles.Add(new Profile(username));
        }

        /// <summary>
        /// Delete a user profile
        /// </summary>
        /// <param name="username">Username of profile to delete</param>
        public void DeleteProfile(string username)
        {
            // Removing a username that has no profile just returns false; no error is raised.
            this._Profiles.Remove(username);
        }


        /// <summary>
        /// Move a user profile
        /// </summary>
        /// <param name="oldUsername">Username of the profile to be moved</param>
        /// <param name="newUsername">New username</param>
        public void MoveProfile(string oldUsername, string newUsername)
        {
            this._Profiles.MoveProfile(oldUsername, newUsername);
        }

        /// <summary>
        /// Check to see if the specified profile property exists
        /// </summary>
        /// <param name="property">Profile property to check</param>
        /// <returns>True if the specified profile property exists,
        /// false otherwise</returns>
        public bool HasProfileProperty(
            string username, ProfileProperty property)
        {
            if (!this._Profiles.Contains(username))
            {
                return false;
            }

            return this._Profiles[username].Properties.Contains(property);
        }

        /// <summary>
        /// Gets the value of the specified profile property 
        /// </summary>
        /// <param name="username">Username of profile</param>
        /// <param name="property">Property to get</param>
        /// <returns>Value of the specified profile property, or
        /// an empty string if profile property does not exist or
        /// has no value set</returns>
        /// <remarks>If the profile for the specified username does
        /// not yet exist it will be created automatically</remarks>
        public string GetProfileProperty(string username, ProfileProperty property)
        {
            // Even a read creates an empty profile, so a later save writes an entry for every user
            // that was queried.
            if (!this._Profiles.Contains(username))
            {
                this.CreateProfile(username);
            }

            return this._Profiles[username].GetPropertyValue(property);
        }

        /// <summary>
        /// Update (or add if it does not exist) the specified profile property
        /// </summary>
        /// <param name="username">Username of profile</param>
        /// <param name="property">Property to update</param>
        /// <param name="propertyValue">Value of property</param>
        /// <remarks>If the profile for the specified username does
        /// not yet exist it will be created automatically</remarks>
        public void UpdateProfileProperty(
            string username, ProfileProperty property, string propertyValue)
        {
            if (!this._Profiles.Contains(username))
            {
                this.CreateProfile(username);
            }

            this._Profiles[username].UpdateProperty(property, propertyValue);
        }

        /// <summary>
        /// Delete (remove) the specified profile property
        /// </summary>
        /// <param name="username">Username of profile</param>
        /// <param name="property">Property to delete</param>
        public void DeleteProfileProperty(
            string username, ProfileProperty property)
        {
            // Unlike get and update, delete does not create a profile; it throws when none exists.
            if (!this._Profiles.Contains(username))
            {
                throw new UserProfileNotFoundException(username);
            }

            this._Profiles[username].RemoveProperty(property);
        }

        /// <summary>
        /// Save profiles to an XML file
        /// </summary>
        public void SaveProfiles()
        {
            // The existing file is backed up to .bak before being replaced.
            SerializationHelper.SerializeAsXml<ProfileCollection>(_ProfileDataFileLocation, _Profiles, true);
        }

        /// <summary>
        /// Load profiles from an XML file
        /// </summary>
        public void LoadProfiles()
        {
            // With no file present, the empty collection from the constructor stays in use.
            if (File.Exists(this._ProfileDataFileLocation))
            {
                this._Profiles = SerializationHelper.DeserializeFromXml<ProfileCollection>(this._ProfileDataFileLocation);
            }
        }


    }
}
