/*
 * Remote service through which clients manage roles, their permissions and role membership on the
 * shared engine. Each call that changes roles first checks that the caller is authenticated and
 * holds the matching permission, then updates the role provider (and the user provider when users
 * refer to the role), and only then saves the configuration. Queries about the caller's own
 * permissions or authorization need authentication but no particular permission. The role listing
 * methods take no authentication argument and run without any check.
 */
using System.Collections.Generic;
using System.ServiceModel;

using SolviRia.FinalBuilderServer.Management.Roles;
using SolviRia.FinalBuilderServer.Management.Authentication;
using SolviRia.FinalBuilderServer.Management.Authorization;


namespace SolviRia.FinalBuilderServer.Management.Remoting
{
  // Authorization Service

  [ServiceBehavior(IncludeExceptionDetailInFaults = true)]
  class AuthorizationService : IAuthorizationService
  {
    public void AddRole(ClientAuthentication authentication, string name, string description, bool isDefault)
    {
      // The check runs before any change, and the configuration is saved only after the role
      // provider call returns.
      authentication.CheckAuthenticatedWithPermission(Permission.CreateRoles);

      ManagementMain.Engine.RoleProvider.CreateRole(name, description, isDefault);
      ManagementMain.Engine.SaveConfiguration();
    }

    public void RemoveRole(ClientAuthentication authentication, string name)
    {
      authentication.CheckAuthenticatedWithPermission(Permission.DeleteRoles);

      ManagementMain.Engine.RoleProvider.DeleteRole(name);
      // Users that still list the deleted role have it removed, so no user keeps a reference to a
      // role that no longer exists.
      ManagementMain.Engine.UserProvider.RemoveRoles(name);
      ManagementMain.Engine.SaveConfiguration();
    }

    public void UpdateRole(ClientAuthentication authentication, string existingName, string name, string description, bool isDefault)
    {
      authentication.CheckAuthenticatedWithPermission(Permission.ModifyRoles);

      ManagementMain.Engine.RoleProvider.UpdateRole(existingName, name, description, isDefault);
      // User entries are rewritten only on an actual rename; for example, changing Builders to
      // Admins replaces Builders with Admins in each user's roles.
      if (existingName != name)
        ManagementMain.Engine.UserProvider.RenameRoles(existingName, name);
      ManagementMain.Engine.SaveConfiguration();
    }

    public void AddPermission(ClientAuthentication authentication, string roleName, Permission permission)
    {
      // This is guarded by the CreateRoles and ModifyRoles pair rather than by a single
      // permission, the same as the other permission edits below.
      authentication.CheckAuthenticatedWithPermissions(Permission.CreateRoles, Permission.ModifyRoles);

      ManagementMain.Engine.RoleProvider.AddPermission(roleName, permission);
      ManagementMain.Engine.SaveConfiguration();
    }

    public void RemovePermission(ClientAuthentication authentication, string roleName, Permission permission)
    {
      authentication.CheckAuthenticatedWithPermissions(Permission.CreateRoles, Permission.ModifyRoles);

      ManagementMain.Engine.RoleProvider.RemovePermission(roleName, permission);
      ManagementMain.Engine.SaveConfiguration();
    }

    public void UpdatePermissions(ClientAuthentication authentication, string roleName, params Permission[] permissions)
    {
      authentication.CheckAuthenticatedWithPermissions(Permission.CreateRoles, Permission.ModifyRoles);

      // The whole permission set is handed to the provider in one call; an empty array is passed
      // on unchanged.
      ManagementMain.Engine.RoleProvider.UpdatePermissions(roleName, permissions);
      ManagementMain.Engine.SaveConfiguration();
    }

    public bool HasPermission(ClientAuthentication authentication, Permission permission)
    {
      authentication.CheckAuthenticated();

      return authentication.UserHasPermission(permission);
    }

    public bool HasPermissions(ClientAuthentication authentication, Permission[] permissions)
    {
      authentication.CheckAuthenticated();

      return authentication.UserHasPermissions(permissions);
    }

    public string[] GetRoleNames()
    {
      return ManagementMain.Engine.RoleProvider.GetRoleNames();
    }

    public Role[] GetRoles()
    {
      return ManagementMain.Engine.RoleProvider.GetRoles();
    }

    public RoleForServers[] GetDefaultRoles()
    {
      List<RoleForServers> result = new List<RoleForServers>();

      // Only roles flagged Default are wrapped in RoleForServers, so with no default roles the
      // result is an empty array.
      foreach (Role role in this.GetRoles())
        if (role.Default)
          result.Add(new RoleForServers(role));

      return result.ToArray();
    }

    public Role GetRole(string name)
    {
      return ManagementMain.Engine.RoleProvider.GetRole(name);
    }

    public ClientAuthorization GetClientAuthorization(ClientAuthentication authentication)
    {
      authentication.CheckAuthenticated();

      // The caller's authorization is looked up by both its username and its client machine.
      return ManagementMain.Engine.Authorization.GetClientAuthorization(authentication.GetUsername(), authentication.ClientMachine);
    }
  }
}
