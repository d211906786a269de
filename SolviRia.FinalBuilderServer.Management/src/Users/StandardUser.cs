/*
 * A user whose authentication method is Standard and who carries a Password value.
 */
using System;
using SolviRia.FinalBuilderServer.Management.Authentication;

namespace SolviRia.FinalBuilderServer.Management.Users
{
    [Serializable()]
    public class StandardUser : User
    {
        public StandardUser() : base()
        {
            // Sets Method so that each new StandardUser reports Standard.
            Method = AuthenticationMethod.Standard;
        }
        private string _Password = null;
        public string Password
        {
            get { return _Password; }
            set { _Password = value; }
        }
    }
}
