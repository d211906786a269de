/*
 * Checks a standard user's password by decrypting the stored value with EncryptionHelper and
 * comparing it case-sensitively with the supplied one, returning true on an exact match; any other
 * user type raises ArgumentException.
 */
using System;

namespace SolviRia.FinalBuilderServer.Management.Authentication.Providers
{
    class StandardAuthenticationProvider : IAuthenticationProvider
    {
        #region IAuthenticationProvider Members

        public bool Authenticate(Users.User user, string password)
        {
            Users.StandardUser standardUser = user as Users.StandardUser;
            if (standardUser == null)
            {
                throw new ArgumentException("The specified user does not use standard authentication", "user");
            }
            return (String.Compare(EncryptionHelper.DecryptPlainString(standardUser.Password), password, false) == 0);
        }

        #endregion
    }
}
