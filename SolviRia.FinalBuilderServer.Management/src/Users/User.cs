/*
 * Account record shared by standard and directory users, serialized by XML and, through KnownType,
 * as either subclass in WCF data contracts. It holds profile fields, the active flag, role
 * assignments and the project allow and deny lists. Create picks the subclass for an
 * authentication method, and ConvertTo copies an account into a new instance of the subclass for a
 * given method.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using SolviRia.FinalBuilderServer.Management.Authentication;
using SolviRia.FinalBuilderServer.Management.Roles;
using System.Xml.Serialization;
using System.Collections;

namespace SolviRia.FinalBuilderServer.Management.Users
{
    [Serializable]
    [KnownType(typeof(ActiveDirectoryUser))]
    [KnownType(typeof(StandardUser))]
    public class User
    {
        private AuthenticationMethod _Method;
		private string _FullName;
		private string _Username;
        private string _Email;
        private string _Description;
        private string _PhoneNumber = null;
        private bool _IsActive;

        public string PhoneNumber
        {
            get { return _PhoneNumber; }
            set { _PhoneNumber = value; }
        }

        public string Description
        {
            get { return _Description; }
            set { _Description = value; }
        }

        public string Email
        {
            get { return _Email; }
            set { _Email = value; }
        }
		
		public string Username
		{
			get { return _Username; }
			set { _Username = value; }
		}
		
		public string FullName
		{
			get { return _FullName; }
			set { _FullName = value; }
		}

        public AuthenticationMethod Method
        {
            get { return _Method; }
            set { _Method = value; }
        }

        public bool IsActive
        {
            get { return _IsActive; }
            set { _IsActive = value; }
        }

        public UserRolesCollection Roles
        {
            get { return _Roles; }
        }

        private UserRolesCollection _Roles = new UserRolesCollection();

        /// <summary>
        /// The same NameList is exposed as ICollection&lt;string&gt; for code and as IList for XML,
        /// and XmlIgnore keeps it from being written twice.
        /// </summary>
        [XmlIgnore]
        public ICollection<string> AllowedProjects
        {
            get { return _AllowedProjects; }
        }
        private NameList _AllowedProjects = new NameList();

        [XmlIgnore]
        public ICollection<string> DeniedProjects
        {
            get { return _DeniedProjects; }
        }
        private NameList _DeniedProjects = new NameList();

        [XmlArrayItem(typeof(string))]
        public IList SerializableAllowed
        {
            get { return _AllowedProjects; }
        }

        [XmlArrayItem(typeof(string))]
        public IList SerializableDenied
        {
            get { return _DeniedProjects; }
        }

        public override string ToString()
        {
            // Returns null when FullName was never set.
            return _FullName;
        }

        internal static User Create(AuthenticationMethod method)
        {
            // Only Standard yields StandardUser; every other method, ActiveDirectory included,
            // yields ActiveDirectoryUser.
            if (method == AuthenticationMethod.Standard)
                return new StandardUser();
            return new ActiveDirectoryUser();
        }

        internal User ConvertTo(AuthenticationMethod method)
        {
            // Method is not copied; it stays whatever the new instance's constructor sets.
            User newUser = Create(method);
            newUser.Username = _Username;
            newUser.FullName = _FullName;
            newUser.Email = _Email;
            newUser.Description = _Description;
            newUser._PhoneNumber = _PhoneNumber;
            // Roles are deep-cloned so the converted user can change them independently. Fields
            // that exist only on the old subclass, such as Domain, are not carried over.
            newUser._Roles = _Roles.Clone();
            newUser.IsActive = _IsActive;
            // The project lists are copied item by item into the new user's own lists.
            foreach (string project in _AllowedProjects)
                newUser.AllowedProjects.Add(project);
            foreach (string project in _DeniedProjects)
                newUser.DeniedProjects.Add(project);
            return newUser;
        }
    }
}
