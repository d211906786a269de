/*
 * Exposes authentication over WCF. Directory queries go straight to
 * ActiveDirectoryAuthenticationProvider, while sign-in and token lookups go through the engine's
 * user provider and authentication component. Authenticate turns both an unknown user name and a
 * rejected password into the same fault and message, so a client cannot tell the two apart.
 */
using System.ServiceModel;
using System.Runtime.Serialization;
using SolviRia.FinalBuilderServer.Management.Authentication;
using SolviRia.FinalBuilderServer.Management.Authentication.Providers;
using SolviRia.FinalBuilderServer.Management.Users;
using System.Collections;

namespace SolviRia.FinalBuilderServer.Management.Remoting
{
    /// <summary>
    /// Fault detail sent to clients when authentication fails; it carries only the user name that
    /// was tried.
    /// </summary>
    [DataContract]
    public class AuthenticationFault
    {
        public AuthenticationFault(string userName)
        {
            this.UserName = userName;
        }

        [DataMember()]
        public string UserName { get; set; }
    }

    /// <summary>
    /// IncludeExceptionDetailInFaults is false, so details of unhandled exceptions are not sent
    /// back to clients.
    /// </summary>
    [ServiceBehavior(IncludeExceptionDetailInFaults = false)]
    internal class AuthenticationService : IAuthenticationService
    {
        #region IAuthenticationService Members

        public string[] GetAvailableDomains()
        {
            return ActiveDirectoryAuthenticationProvider.GetDomains();
        }

        public string[] GetUsers(string domain, string searchString)
        {
            return ActiveDirectoryAuthenticationProvider.GetUsers(domain, searchString);
        }

        public bool UserExists(string domain, string username)
        {
            return ActiveDirectoryAuthenticationProvider.UserExists(domain, username);
        }

        public Hashtable GetUserInformation(string domain, string username)
        {
            return ActiveDirectoryAuthenticationProvider.GetUserInformation(domain, username);
        }

        /// <summary>
        /// Returns the string produced by the engine's Authenticate call.
        /// </summary>
        public string Authenticate(MachineIdentifier clientId, string username, string password, MachineIdentifier buildMachineId)
        {
            User user;

            // Look up the user first
            try
            {
                user = ManagementMain.Engine.UserProvider.GetUser(username);
            }
            catch (UserNotFoundException)
            {
                // An unknown user gets the same fault and message as a wrong password below.
                throw new FaultException<AuthenticationFault>(new AuthenticationFault(username), "Incorrect user name and/or password");
            }

            // Authenticate the user
            var result = "";
            try
            {

                result = ManagementMain.Engine.Authentication.Authenticate(clientId, user, password, buildMachineId);
            }
            catch (UserNotAuthenticatedException)
            {
                throw new FaultException<AuthenticationFault>(new AuthenticationFault(username), "Incorrect user name and/or password");
            }
            return result;
        }

        public bool IsAuthenticated(string authenticationToken)
        {
            return ManagementMain.Engine.Authentication.IsAuthenticated(authenticationToken);
        }

        public bool HasDefaultUser()
        {
            return ManagementMain.Engine.Authentication.HasDefaultUser();
        }

        public string GetUsername(string authenticationToken)
        {
            return ManagementMain.Engine.Authentication.GetUsername(authenticationToken);
        }

        /// <summary>
        /// Returns null when there is no token; otherwise it returns the user's full name.
        /// </summary>
        public string GetName(string authenticationToken)
        {
            var user = GetUser(authenticationToken);
            return user == null ? null : user.FullName;
        }

        public User GetUser(string authenticationToken)
        {
            // A null or empty token returns null without any lookup.
            if (string.IsNullOrEmpty(authenticationToken))
            {
                return null;
            }
            else
            {
                var username = ManagementMain.Engine.Authentication.GetUsername(authenticationToken);
                // Exceptions from the user lookup, such as an unknown user name, are not caught
                // here and reach the caller.
                return ManagementMain.Engine.UserProvider.GetUser(username);
            }
        }

        #endregion
    }
}
