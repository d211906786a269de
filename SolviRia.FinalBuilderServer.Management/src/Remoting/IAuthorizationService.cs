/*
 * Declares the WCF contract that clients use to read their authorization and to manage roles and
 * the permissions granted to them. Every operation that changes a role or permission takes a
 * ClientAuthentication and declares both AuthenticationFault and UserNotAuthorizedException, so a
 * caller can be turned away either for an invalid authentication or for lacking rights.
 * HasPermission and HasPermissions declare only the authentication fault. The retrieval operations
 * take no authentication and declare no faults.
 */
using System.ServiceModel;
using SolviRia.FinalBuilderServer.Management.Authentication;
using SolviRia.FinalBuilderServer.Management.Roles;
using SolviRia.FinalBuilderServer.Management.Users;
using SolviRia.FinalBuilderServer.Management.Authorization;

namespace SolviRia.FinalBuilderServer.Management.Remoting
{
    /// <summary>
    /// Provides an interface for clients to the role and permission functionality.
    /// </summary>
    [ServiceContract]
    public interface IAuthorizationService
    {

        #region Public Methods

        /// <summary>
        /// Gets the client authorization.
        /// </summary>
        /// <param name="authentication">The authentication token.</param>
        /// <returns>The authorization</returns>
        [OperationContract]
        ClientAuthorization GetClientAuthorization(ClientAuthentication authentication);

        #region Role Manipulation

        /// <summary>
        /// The name identifies the role in later calls such as RemoveRole, UpdateRole and the
        /// permission operations, which all address roles by name.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(AuthenticationFault))]
        [FaultContract(typeof(UserNotAuthorizedException))]
        void AddRole(ClientAuthentication authentication, string name, string description, bool isDefault);
        [OperationContract]
        [FaultContract(typeof(AuthenticationFault))]
        [FaultContract(typeof(UserNotAuthorizedException))]
        void RemoveRole(ClientAuthentication authentication, string name);
        /// <summary>
        /// existingName selects the role to change, while name, description and isDefault carry its
        /// new values.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(AuthenticationFault))]
        [FaultContract(typeof(UserNotAuthorizedException))]
        void UpdateRole(ClientAuthentication authentication, string existingName, string name, string description, bool isDefault);

        #endregion

        #region Permission Manipulation

        [OperationContract]
        [FaultContract(typeof(AuthenticationFault))]
        [FaultContract(typeof(UserNotAuthorizedException))]
        void AddPermission(ClientAuthentication authentication, string roleName, Permission permission);

        [OperationContract]
        [FaultContract(typeof(AuthenticationFault))]
        [FaultContract(typeof(UserNotAuthorizedException))]
        void RemovePermission(ClientAuthentication authentication, string roleName, Permission permission);

        /// <summary>
        /// The params array lets callers pass permissions one by one or as an array, and it takes a
        /// whole set in one call instead of a single Permission.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(AuthenticationFault))]
        [FaultContract(typeof(UserNotAuthorizedException))]
        void UpdatePermissions(ClientAuthentication authentication, string roleName, params Permission[] permissions);

        [OperationContract]
        [FaultContract(typeof(AuthenticationFault))]
        bool HasPermission(ClientAuthentication authentication, Permission permission);

        /// <summary>
        /// Takes an array so that several permissions can be checked in one remote call instead of
        /// one HasPermission call each.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(AuthenticationFault))]
        bool HasPermissions(ClientAuthentication authentication, Permission[] permissions);

        #endregion

        #region Retrieval

        /// <summary>
        /// Gets all roles the server knows how to deal with
        /// </summary>
        [OperationContract]
        string[] GetRoleNames();

        [OperationContract]
        RoleForServers[] GetDefaultRoles();

        [OperationContract]
        Role[] GetRoles();

        [OperationContract]
        Role GetRole(string name);

        #endregion

        #endregion
    }
}
