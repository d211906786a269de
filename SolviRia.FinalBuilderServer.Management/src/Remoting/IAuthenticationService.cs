using System.ServiceModel;
using System.Collections;
using System.DirectoryServices;
using SolviRia.FinalBuilderServer.Management.Authentication;
using SolviRia.FinalBuilderServer.Management.Roles;
using SolviRia.FinalBuilderServer.Management.Users;
using SolviRia.FinalBuilderServer.Management.Authentication.Providers;
using SolviRia.FinalBuilderServer.Management.Remoting;

namespace SolviRia.FinalBuilderServer.Management.Remoting
{
    /// <summary>
    /// Provides clients with authentication functionality. 
    /// Exposed remotely via the authentication endpoint.
    /// </summary>
    [ServiceContract]
    public interface IAuthenticationService
    {
        #region Public Methods

        /// <summary>
        /// Gets the available network domains from the network environment.
        /// </summary>
        /// <returns></returns>
        [OperationContract]
        string[] GetAvailableDomains();

        /// <summary>
        /// Gets the users from the specified domain that match the search criteria.
        /// </summary>
        /// <param name="domain">The domain.</param>
        /// <param name="searchString">The search string.</param>
        /// <returns></returns>
        [OperationContract]
        string[] GetUsers(string domain, string searchString);

        /// <summary>
        /// Checks whether the username exists in the given network domain.
        /// </summary>
        [OperationContract]
        bool UserExists(string domain, string username);

        /// <summary>
        /// Returns directory attributes of the user as key/value pairs. The Hashtable must be
        /// serializable for the remote call.
        /// </summary>
        [OperationContract]
        Hashtable GetUserInformation(string domain, string username);

        /// <summary>
        /// Authenticates the specified username and password against the specified network domain.
        /// </summary>
        /// <param name="clientId">The client type.</param>
        /// <param name="username">The username.</param>
        /// <param name="password">The password.</param>
        /// <param name="buildMachineId">The build machine.</param>
        /// <returns></returns>
        [OperationContract]
        [FaultContract(typeof(AuthenticationFault))]
        string Authenticate(MachineIdentifier clientId, string username, string password, MachineIdentifier buildMachineId);

        /// <summary>
        /// Determines whether or not the given authentication token is  a valid
        /// authentication token.
        /// </summary>
        /// <param name="authenticationToken">The authentication token.</param>
        /// <returns></returns>
        [OperationContract]
        bool IsAuthenticated(string authenticationToken);

        /// <summary>
        /// Determines whether the server has a default user account.
        /// </summary>
        [OperationContract]
        bool HasDefaultUser();

        /// <summary>
        /// Gets the username associated with the authenticationToken.
        /// </summary>
        /// <param name="authenticationToken">The authentication token.</param>
        /// <returns></returns>
        [OperationContract]
        string GetUsername(string authenticationToken);

        /// <summary>
        /// Gets the name associated with the authenticationToken.
        /// </summary>
        /// <param name="authenticationToken">The authentication token.</param>
        /// <returns></returns>
        [OperationContract]
        string GetName(string authenticationToken);

        #endregion

        /// <summary>
        /// Gets the user profile for the given authentication token.
        /// </summary>
        /// <param name="authenticationToken">The authentication token.</param>
        [OperationContract]
        User GetUser(string authenticationToken);
    }
}
