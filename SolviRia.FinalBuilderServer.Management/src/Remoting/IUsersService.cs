/*
 * WCF service contract for remote management of user accounts: creating, editing and deleting
 * users, setting passwords, domains, roles, project allow and deny lists and active state, plus
 * license and count queries. Most operations take a ClientAuthentication as their first argument
 * and declare AuthenticationFault and UserNotAuthorizedException as typed faults. Exists, GetUser,
 * CanCreateActiveUser, HasExceededLicenseLimit and the two count properties take no credentials
 * and declare no faults.
 */
using System.Collections.Generic;
using System.DirectoryServices;
using System.ServiceModel;
using SolviRia.FinalBuilderServer.Management.Authentication;
using SolviRia.FinalBuilderServer.Management.Authorization;
using SolviRia.FinalBuilderServer.Management.Roles;
using SolviRia.FinalBuilderServer.Management.Users;

namespace SolviRia.FinalBuilderServer.Management.Remoting
{
   /// <summary>
   /// The FaultContract attributes let a WCF client catch FaultException&lt;AuthenticationFault&gt;
   /// or FaultException&lt;UserNotAuthorizedException&gt; as typed faults; exceptions of types not
   /// declared on an operation reach the client only as a general fault.
   /// </summary>
   [ServiceContract]
   public interface IUsersService
   {
      [OperationContract]
      [FaultContract(typeof(AuthenticationFault))]
      [FaultContract(typeof(UserNotAuthorizedException))]
      void CreateUser( ClientAuthentication authentication, string username, AuthenticationMethod method, string name, string email, string phone, string description );
      /// <summary>
      /// existingUsername selects the account to change, while username is the value it should have
      /// afterwards, so the same call can also rename the account.
      /// </summary>
      [OperationContract]
      [FaultContract(typeof(AuthenticationFault))]
      [FaultContract(typeof(UserNotAuthorizedException))]
      void UpdateUser( ClientAuthentication authentication, string existingUsername, string username, AuthenticationMethod method, string name, string email, string phone, string description );
      [OperationContract]
      [FaultContract(typeof(AuthenticationFault))]
      [FaultContract(typeof(UserNotAuthorizedException))]
      void DeleteUser( ClientAuthentication authentication, string username );
      [OperationContract]
      [ FaultContract(typeof(AuthenticationFault))]
      [FaultContract(typeof(UserNotAuthorizedException))]
      void SetPassword( ClientAuthentication authentication, string username, string password);
      [OperationContract]
      [FaultContract(typeof(AuthenticationFault))]
      [FaultContract(typeof(UserNotAuthorizedException))]
      void SetDomain( ClientAuthentication authentication, string username, string domain );
      [OperationContract]
      [FaultContract(typeof(AuthenticationFault))]
      [FaultContract(typeof(UserNotAuthorizedException))]
      void SetRoles( ClientAuthentication authentication, string username, IEnumerable<RoleForServers> roles );
      /// <summary>
      /// The allow and deny lists are passed as separate sequences of strings for one user, in a
      /// single call.
      /// </summary>
      [OperationContract]
      [FaultContract(typeof(AuthenticationFault))]
      [FaultContract(typeof(UserNotAuthorizedException))]
      void SetUserProjectAccessListsProjectsList(ClientAuthentication authentication, string username, IEnumerable<string> allowList, IEnumerable<string> denyList);
      [OperationContract]
      [FaultContract(typeof(AuthenticationFault))]
      [FaultContract(typeof(UserNotAuthorizedException))]
      void NotifyDeletedProject( ClientAuthentication authentication, string projectId);
      /// <summary>
      /// No credentials are passed here, so callers can test for a username without logging in.
      /// </summary>
      [OperationContract]
      bool Exists( string username );
      [OperationContract]
      User GetUser( string username );
      [OperationContract]
      [FaultContract(typeof(AuthenticationFault))]
      [FaultContract(typeof(UserNotAuthorizedException))]
      User[] GetUsers( ClientAuthentication authentication );
      [OperationContract]
      [FaultContract(typeof(AuthenticationFault))]
      [FaultContract(typeof(UserNotAuthorizedException))]
      User[] GetActiveUsersWithRole( ClientAuthentication authentication, string rolename, bool forAllServers, string serverName );
      /// <summary>
      /// Takes a user name and returns a bool, so a client can query this before it changes that
      /// user's roles.
      /// </summary>
      [OperationContract]
      [FaultContract(typeof(AuthenticationFault))]
      [FaultContract(typeof(UserNotAuthorizedException))]
      bool SafeToRemoveAdminRights( ClientAuthentication authentication, string user );
      [OperationContract]
      [FaultContract(typeof(AuthenticationFault))]
      [FaultContract(typeof(UserNotAuthorizedException))]
      bool IsActive( ClientAuthentication authentication, string username);
      [OperationContract]
      [FaultContract(typeof(AuthenticationFault))]
      [FaultContract(typeof(UserNotAuthorizedException))]
      void SetState( ClientAuthentication authentication, string username, bool isActive );
      /// <summary>
      /// Neither licensing query takes credentials, so the client can ask before any login.
      /// </summary>
      [OperationContract]
      bool CanCreateActiveUser();
      [OperationContract]
      bool HasExceededLicenseLimit();
      /// <summary>
      /// OperationContract sits on each getter rather than on the property, so WCF exposes the
      /// getter as an operation, named get_ActiveUserCount or get_UserCount by default.
      /// </summary>
      int ActiveUserCount { [OperationContract] get; }
      int UserCount { [OperationContract] get; }
   }
}
