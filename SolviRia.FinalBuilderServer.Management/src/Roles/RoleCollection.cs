using System;
using System.Collections.ObjectModel;
using System.Xml.Serialization;

namespace SolviRia.FinalBuilderServer.Management.Roles
{
    /// <summary>
    /// Roles are keyed by Name using the collection's default comparer, since no case-insensitive
    /// comparer is supplied here.
    /// </summary>
    [Serializable]
    public class RoleCollection : KeyedCollection<string, Role>
    {
        #region KeyedCollection Implementation

        /// <summary>
        /// Gets the key of a role
        /// </summary>
        protected override string GetKeyForItem(Role item)
        {
            return item.Name;
        }

        /// <summary>
        /// Change the name of a role in the collection
        /// </summary>
        /// <param name="existingName">Existing role name</param>
        /// <param name="name">New name</param>
        internal void ChangeRoleName(string existingName, string name)
        {
            Role role = this[existingName];
            this.ChangeItemKey(role, name);
            role.Name = name;
        }

        #endregion

    }
}
