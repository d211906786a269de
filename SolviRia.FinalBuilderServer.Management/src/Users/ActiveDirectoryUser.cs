/*
 * User subclass for directory accounts: the constructor sets Method to ActiveDirectory, and the
 * class adds a Domain string.
 */
using System;
using SolviRia.FinalBuilderServer.Management.Authentication;

namespace SolviRia.FinalBuilderServer.Management.Users
{
    [Serializable]
    public class ActiveDirectoryUser : User
    {
        private string _Domain;

        public ActiveDirectoryUser()
        { 
            Method = AuthenticationMethod.ActiveDirectory;
        }

        public string Domain
        {
            get { return _Domain; }
            set { _Domain = value; }
        }
    }
}
