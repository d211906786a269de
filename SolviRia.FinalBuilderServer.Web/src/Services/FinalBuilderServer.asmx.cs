using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.Services;
using System.Web.Services.Protocols;

using SolviRia.FinalBuilderServer;
using SolviRia.FinalBuilderServer.Remoting;
using SolviRia.FinalBuilderServer.ServerAPI;
using SolviRia.FinalBuilderServer.Management.Authentication;
using SolviRia.FinalBuilderServer.Management.Authorization;
using SolviRia.FinalBuilderServer.Management.Roles;
using SolviRia.FinalBuilderServer.Management.Remoting;
using SolviRia.FinalBuilderServer.Management.Users;
using SolviRia.FinalBuilderServer.Build;
using SolviRia.FinalBuilderServer.Engine;
using SolviRia.FinalBuilderServer.Logging;

namespace SolviRia.FinalBuilderServer.Web.Services
{
	[WebService(Namespace = "http://buildserver.example/FinalBuilderServer/Services")]
	[WebServiceBinding(ConformsTo = WsiProfiles.BasicProfile1_1)]
	[System.ComponentModel.ToolboxItem(false)]
	public class FinalBuilderServer : System.Web.Services.WebService
	{
		/// <summary>
		/// Authenticates the FinalBuilderServer client against the server.
		/// </summary>
		/// <param name="username">The username of the client.</param>
		/// <param name="password">The password of the client.</param>
		/// <returns>An authentication token.</returns>
		[WebMethod]
		public string Authenticate(string username, string password)
		{
			MachineIdentifier clientId = new MachineIdentifier(Context.Request.UserHostAddress);
			MachineIdentifier serverId = new MachineIdentifier(Context.Server.MachineName);
			String authToken = null;
			ManagementHelper.AuthenticationService(s => authToken = s.Authenticate(clientId, username, password, serverId));
			return authToken;
		}

		[SoapExtensions.EncryptionExtension(Decrypt = SoapExtensions.DecryptMode.Request, Encrypt = SoapExtensions.EncryptMode.Response, Target = SoapExtensions.Target.Method)]
		[WebMethod]
		public string SecureAuthenticate(string username, string password)
		{
			MachineIdentifier clientID = new MachineIdentifier();
			MachineIdentifier serverId = new MachineIdentifier(Context.Server.MachineName);
			String authToken = null;
			ManagementHelper.AuthenticationService(s => authToken = s.Authenticate(clientID, username, password, serverId));
			return authToken;
		}

		/// <summary>
		/// Gets a list of all defined FinalBuilder projects.
		/// </summary>
		/// <param name="authenticationToken">The authentication token of the client.</param>
		/// <returns>A list of project names.</returns>
		[WebMethod]
		public String[] GetProjectNames(String authenticationToken)
		{
			var projects = RemotingHelper.CreateProxy<IFBServerManager>().GetProjectCollection(authenticationToken, ProjectFilterManager.Filters["All"]);
			String[] names = new String[projects.Count];
			for (int i = 0; i < projects.Count; i++)
			{
				names[i] = projects[i].Name;
			}
			return names;
		}

        /// <summary>
        /// Gets the status information of a FinalBuilder project.
        /// </summary>
        /// <param name="authenticationToken">The authentication token of the client.</param>
        /// <param name="name">The name of the project.</param>
        /// <returns>The project status information of the specified FinalBuilder project.</returns>
        [WebMethod]
        public ProjectStatus GetProjectStatus(String authenticationToken, String name)
        {
            var project = RemotingHelper.CreateProxy<IFBServerManager>().GetProject(authenticationToken, name);
            return project.Status;
        }

		/// <summary>
		/// Gets the last error reason from a FinalBuilder project.
		/// </summary>
		/// <param name="authenticationToken">The authentication token of the client.</param>
		/// <param name="name">The name of the project.</param>
		/// <returns>The error reason from the last build of the specified FinalBuilder project.</returns>
		[WebMethod]
		public String GetLastProjectError(String authenticationToken, String name)
		{
			var manager = RemotingHelper.CreateProxy<IFBServerManager>();
			var project = manager.GetProject(authenticationToken, name);
			if (project.Status == ProjectStatus.Failure)
			{
				var result = manager.GetBuildHistory(project.Name, true, 1, 1);
				if (result.Count > 0)
				{
					return result.Items[0].FailedReason;
				}
			}
			return string.Empty;
		}

		[WebMethod]
		public String[] GetProjectTriggerLog(String authenticationToken, String name)
		{
			LogEntry[] messages = RemotingHelper.CreateProxy<IFBServerManager>().GetProjectLogMessages(authenticationToken, name, null, 0, int.MaxValue);
			return messages.Select(e => e.Message).ToArray();
		}

		/// <summary>
		/// Starts a FinalBuilder project.
		/// </summary>
		/// <param name="authenticationToken">The authentication token of the client.</param>
		/// <param name="name">The name of the project.</param>
		[WebMethod]
		public void StartProject(String authenticationToken, String name)
		{
            ClientAuthentication token = new ClientAuthentication(authenticationToken);
			bool hasPermission = false;
			ManagementHelper.AuthorizationService(s => hasPermission = s.HasPermission(token, Permission.StartProjects));
			if (hasPermission)
			{
                RemotingHelper.CreateProxy<IFBServerManager>().StartProject(authenticationToken, name, true);
			}
			else
			{
				throw new UserNotAuthorizedException("The user does not have the required permissions to start the project.");
			}
		}

		/// <summary>
		/// Starts a FinalBuilder project.
		/// </summary>
		/// <param name="authenticationToken">The authentication token of the client.</param>
		/// <param name="name">The name of the project.</param>
		[WebMethod]
		public void StartProjectWithVariables(String authenticationToken, String name, String[] variables)
		{
            ClientAuthentication token = new ClientAuthentication(authenticationToken);
			bool hasPermission = false;
			ManagementHelper.AuthorizationService(s => hasPermission = s.HasPermission(token, Permission.StartProjects));
			if (hasPermission)
			{
				var manager = RemotingHelper.CreateProxy<IFBServerManager>();

				VariableDef[] vars = new VariableDef[variables.Length];
				for (var i = 0; i < variables.Length; i++)
				{
					var nameValue = variables[i].Split(new[] { '=' }, 2);
					if (nameValue.Length > 1)
					{
						vars[i] = new VariableDef(nameValue[0], nameValue[1], true);
					}
				}

				manager.StartProject(authenticationToken, name, true, vars, false);
			}
			else
			{
				throw new UserNotAuthorizedException("The user does not have the required permissions to start the project.");
			}
		}

		/// <summary>
		/// Stops a FinalBuilder project.
		/// </summary>
		/// <param name="authenticationToken">The authentication token of the client.</param>
		/// <param name="name">The name of the project.</param>
		[WebMethod]
		public void StopProject(String authenticationToken, String name)
		{
            ClientAuthentication token = new ClientAuthentication(authenticationToken);
			bool hasPermission = false;
			ManagementHelper.AuthorizationService(s => hasPermission = s.HasPermission(token, Permission.StopProjects));
			if (hasPermission)
			{
				RemotingHelper.CreateProxy<IFBServerManager>().StopProject(authenticationToken, name);
			}
			else
			{
				throw new UserNotAuthorizedException("The user does not have the required permissions to stop the project.");
			}
		}

		/// <summary>
		/// Creates a new user.
		/// </summary>
		/// <param name="authenticationToken">The authentication token of the client.</param>
		/// <param name="username">Username of the new user.</param>
		/// <param name="password">Password of the new user.</param>
		/// <param name="name">The full name of the new user.</param>
		/// <param name="email">Email address of the new user.</param>
		/// <param name="roles">List of roles to add the user to.</param>
		[WebMethod]
		public void CreateUser(String authenticationToken, String username, String password, String name, String email, String[] roles)
		{
            ClientAuthentication auth = new ClientAuthentication(authenticationToken);
			bool hasPermissions = false;
			ManagementHelper.AuthorizationService(s => 
				hasPermissions = s.HasPermissions(auth, new[] { Permission.CreateUsers, Permission.AssignRoles, Permission.ModifyUsers }));
			if (hasPermissions)
			{
				// Create and activate the user
				ManagementHelper.UsersService(users =>
				{
					users.CreateUser(auth, username, AuthenticationMethod.Standard, name, email, String.Empty, String.Empty);
					users.SetPassword(auth, username, password);

					List<RoleForServers> userRoles = new List<RoleForServers>();
					foreach (String role in roles)
					{
						userRoles.Add(new RoleForServers(role));
					}
					users.SetRoles(auth, username, userRoles);
					users.SetState(auth, username, true);
				});
			}
			else
			{
				throw new UserNotAuthorizedException("The user does not have the required permission to create a new user and assign roles to that user.");
			}
		}

		/// <summary>
		/// Checks whether a user with the specified username already exists.
		/// </summary>
		/// <param name="authenticationToken">The authentication token of the client.</param>
		/// <param name="username">The username to check.</param>
		/// <returns>A boolean describing whether the user exists.</returns>
		[WebMethod]
		public bool UserExists(String authenticationToken, String username)
		{
            ClientAuthentication auth = new ClientAuthentication(authenticationToken);
			bool hasPermissions = false;
			ManagementHelper.AuthorizationService(s =>
				hasPermissions = s.HasPermissions(auth, new[] { Permission.CreateUsers, Permission.AssignRoles, Permission.ModifyUsers }));
			if (hasPermissions)
			{
				bool userExists = false;
				ManagementHelper.UsersService(s => userExists = s.Exists(username));
				return userExists;
			}
			else
			{
				throw new UserNotAuthorizedException("The user does not have the required permission to check whether a username exists.");
			}
		}

		/// <summary>
		/// Gets information about all defined FinalBuilder projects.
		/// </summary>
		/// <param name="authenticationToken">The authentication token of the client.</param>
		/// <returns>A list of project information.</returns>
		[WebMethod]
		public ProjectInformation[] GetProjects(String authenticationToken)
		{
            var manager = RemotingHelper.CreateProxy<IFBServerManager>();
			var projects = manager.GetProjectCollection(authenticationToken, ProjectFilterManager.Filters["All"]);
			ProjectInformation[] information = new ProjectInformation[projects.Count];
			for (int i = 0; i < projects.Count; i++)
			{
				var currentProject = projects[i];
				var info = new ProjectInformation(currentProject.Name);
				info.Group = currentProject.Group;
                info.IsQueued = manager.IsProjectQueued(currentProject.Name);
				info.IsSuspended = currentProject.IsSuspended;
				info.Status = currentProject.Status;
				info.LatestBuildStartedBy = currentProject.CurrentBuildStartedBy;
				info.LatestStatusMessage = currentProject.LatestStatusMessage ?? String.Empty;
				if (currentProject.FailureResponsibility != null)
				{
					info.ResponsibleUserName = currentProject.FailureResponsibility.Username;
					try
					{
						// try to get the users full name
						User user = null;
						ManagementHelper.UsersService(s => user = s.GetUser(currentProject.FailureResponsibility.Username));
						info.ResponsibleUserName = user.FullName;
					}
					catch { }
					info.ResponsibleUserComment = currentProject.FailureResponsibility.Comment;
				}
				if (info.IsQueued)
				{
                    var queueItem = manager.GetNextBuildQueueItem(currentProject.Name);
					if (queueItem != null)
					{
						info.QueuedStartTime = queueItem.QueuedDate.Add(queueItem.Delay);
					}
				}
				information[i] = info;
			}
			return information;
		}

		[WebMethod]
		public VariableDef[] GetProjectVariables(String authenticationToken, String projectName)
		{
			var manager = RemotingHelper.CreateProxy<IFBServerManager>();
			var project = manager.GetProject(authenticationToken, projectName);
			return project.VariablesToSet.ToArray();
		}

		/// <summary>
		/// Checks if the user has a specific permission.
		/// </summary>
		/// <param name="authenticationToken">The authentication token of the client.</param>
		/// <param name="permission">The required permission.</param>
		/// <returns><b>True</b> if the user has the required permission; otherwise <b>false</b>.</returns>
		[WebMethod]
		public Boolean HasPermission(String authenticationToken, Permission permission)
		{
            ClientAuthentication clientAuth = new ClientAuthentication(authenticationToken);
			Boolean hasPermission = false;
			ManagementHelper.AuthorizationService(s => hasPermission = s.HasPermission(clientAuth, permission));
			return hasPermission;
		}

		/// <summary>
		/// Checks if the user is still authenticated.
		/// </summary>
		/// <returns><b>True</b> if the user is authenticated; otherwise <b>false</b>.</returns>
		[WebMethod]
		public Boolean IsAuthenticated(String authenticationToken)
		{
			Boolean isAuthenticated = false;
			ManagementHelper.AuthenticationService(s => isAuthenticated = s.IsAuthenticated(authenticationToken));
			return isAuthenticated;
		}

		[WebMethod]
		public void TakeResponsibility(String authenticationToken, String projectName, String comment)
		{
			string userName = null;
			ManagementHelper.AuthenticationService(s => userName = s.GetUsername(authenticationToken));
            var manager = RemotingHelper.CreateProxy<IFBServerManager>();
			manager.SetProjectResponsibility(authenticationToken, projectName, userName, comment);
		}
	}
}
