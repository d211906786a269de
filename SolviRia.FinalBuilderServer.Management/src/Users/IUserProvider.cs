/*
 * Internal store of user accounts that the remote users service sits on. It raises UserDeleted and
 * UserChanged to tell listeners about changes. Users are addressed by username; LoadUsers and
 * SaveUsers handle persistence, and LoadUsers takes an optional limit on active users.
 */
using System;
using System.Collections.Generic;
using SolviRia.FinalBuilderServer.Management.Authentication;
using SolviRia.FinalBuilderServer.Management.Roles;
using System.Security.Cryptography;

namespace SolviRia.FinalBuilderServer.Management.Users
{
   internal interface IUserProvider
   {
      event EventHandler<UserEventArgs> UserDeleted;
      event EventHandler<UserChangedEventArgs> UserChanged;

      void CreateUser(string username, AuthenticationMethod method, string name, string email, string phone, string description );
      void UpdateUser( string existingUsername, string username, AuthenticationMethod method, string name, string email, string phone, string description);  
      void DeleteUser( string username );
      void SetPassword( string username, string password);
      void SetDomain(string username, string domain);
      void AssignRole( string username, string role );
      void RemoveRole( string username, string role );
      void UpdateRoles( string username, IEnumerable<RoleForServers> roles);
      /// <summary>
      /// These two take a role name and no username, so they act on that role across the users
      /// rather than on a single user.
      /// </summary>
      void RemoveRoles(string roleName);
      void RenameRoles(string existingRoleName, string roleName);

      User GetUser( string username );
      User[] GetUsers();
      bool Exists( string username );
      bool IsUserActive( string username);
      void ResetActiveUsers( int count );
      void SetUserState(string username, bool isActive);
      int ActiveUserCount { get; }
      int UserCount { get; }
      /// <summary>
      /// maxActiveUsers is nullable, so null is a valid argument alongside a number.
      /// </summary>
      void LoadUsers(int? maxActiveUsers);
      void SaveUsers();
   }
}
