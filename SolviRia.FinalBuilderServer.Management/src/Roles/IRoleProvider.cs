/*
 * Internal store of named roles, each with a description, a default flag and a set of Permission
 * values. Roles are addressed by name throughout; UpdateRole takes the old and new names, so a
 * role can be renamed. SaveRoles and LoadRoles persist the whole set and are separate from the
 * edit calls. The Permission enum lists every action a role can grant.
 */
namespace SolviRia.FinalBuilderServer.Management.Roles
{
   internal interface IRoleProvider
   {
      void CreateRole(string name, string description, bool isDefault);
      void DeleteRole(string name);
      void UpdateRole(string existingName, string name, string description, bool isDefault);
      Role[] GetRoles();
      Role GetRole(string name);
      string[] GetRoleNames();
      void AddPermission(string name, Permission newPermission);
      /// <summary>
      /// params lets callers pass several permissions as a comma list or as one array.
      /// </summary>
      void AddPermissions(string name, params Permission[] newPermissions);
      void RemovePermission(string name, Permission permission);
      void UpdatePermissions(string name, params Permission[] permissions);
      Permission[] GetPermissions(string name);
      bool RoleHasPermission(string name, Permission permission);

      void SaveRoles();
      void LoadRoles();
   }

   /// <summary>
   /// None is first, so it has value 0 and is what an unassigned Permission field holds. The other
   /// members get implicit values in declaration order, so inserting or reordering members changes
   /// the numbers of every later member, and values already saved as numbers would then read as
   /// different permissions.
   /// </summary>
   public enum Permission
   {
     None,
	 CreateUsers,
	 DeleteUsers,
	 ModifyUsers, 
	 CreateRoles,
	 DeleteRoles,
	 ModifyRoles,
	 AssignRoles,
	 ViewProjects,
	 CreateProjects, 
	 DeleteProjects,
	 ModifyProjects,
	 DefineVariable,
	 UndefineVariable,
	 ModifyDefinedVariables,
	 ModifyProjectAccess,
	 CreateProjectsNotifications,
	 DeleteProjectNotifications,
	 ModifyProjectNotifications,
	 ModifyProjectNotificationTemplates,
	 CreateTriggers, 
	 DeleteTriggers,
	 ModifyTriggers,
	 CreateConditions, 
	 DeleteConditions,
	 ModifyConditions,
	 ClearBuildQueue,
	 RemoveBuildQueueItems,
	 SuspendProjects, 
	 ResumeSuspendedProjects, 
	 UploadProjectFiles, 
	 DownloadProjectFiles, 
	 DeleteProjectFiles,
	 SetUserResponsibleForFailedProject, 
	 TakeResponsibilityForFailedProject,
	 ViewLicenses,
	 RemoveLicenses,
	 DownloadLicenses,
	 ConfigureSMTP,
	 ConfigureAppearance,
	 ConfigureGlobalNotificationTemplates,
	 ConfigureGlobalProjectSettings,
	 ViewOrClearApplicationLog,
	 StartProjects,
	 StopProjects,
	 ForceProjectStart,
	 DeleteProjectHistory
   }

}
