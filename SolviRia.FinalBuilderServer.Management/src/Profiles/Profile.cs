using System;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace SolviRia.FinalBuilderServer.Management.Profiles
{
    /// <summary>
    /// One user's settings, keyed by Username inside ProfileCollection.
    /// </summary>
    [Serializable]
    public class Profile
    {
        private string _Username;
        private ProfileValueCollection _Properties;

        /// <summary>
        /// This parameterless constructor is needed by XmlSerializer, which then sets Username from
        /// the attribute.
        /// </summary>
        public Profile()
            : this(String.Empty)
        {
        }

        public Profile(string username)
        {
            this._Username = username;
            this._Properties = new ProfileValueCollection();
        }

        [XmlAttribute("Username")]
        public string Username
        {
            get { return this._Username; }
            // While the profile sits in a ProfileCollection, change the key through
            // ProfileCollection.MoveProfile, not this setter.
            set { this._Username = value; }
        }

        [XmlArray("ProfileValues")]
        public ProfileValueCollection Properties
        {
            get { return this._Properties; }
            set { this._Properties = value; }
        }

        /// <summary>
        /// Update (or add if it does not exist) the specified property
        /// </summary>
        /// <param name="property">Profile property to update</param>
        /// <param name="value">Value to store</param>
        public void UpdateProperty(ProfileProperty property, String value)
        {
            if (this._Properties.Contains(property))
            {
                // An existing value is updated in place, so there is never more than one entry per
                // property.
                this._Properties[property].Value = value;
            }
            else
            {
                this._Properties.Add(new ProfileValue(property, value));
            }
        }

        /// <summary>
        /// Gets the currently set value of the specified 
        /// profile property
        /// </summary>
        /// <param name="property">Property to get value for</param>
        /// <returns>The set value of the specified property, or
        /// an empty string if no value has been set</returns>
        public string GetPropertyValue(ProfileProperty property)
        {
            if (this._Properties.Contains(property))
            {
                return this._Properties[property].Value;
            }
            else
            {
                // A property that was never set reads as empty, not null.
                return String.Empty;
            }
        }

        /// <summary>
        /// Remove a profile property
        /// </summary>
        /// <param name="property">Property to remove</param>
        public void RemoveProperty(ProfileProperty property)
        {
            this._Properties.Remove(property);
        }
    }
}
