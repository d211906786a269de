/*
 * Lets clients authenticate and then change one of a project's settable variables, either its
 * value or its prompt values. Authenticate builds the client identifier from the caller's host
 * address and the server identifier from the machine name, then returns the token issued by the
 * authentication service. The setters expect that token. Each setter rejects empty arguments,
 * loads the project through the remoting proxy and looks the variable up by name in
 * VariablesToSet. It then changes that variable and passes it back with UpdateProjectVariable.
 */
using System;
using System.Linq;
using System.Web;
using System.Web.Services;
using SolviRia.FinalBuilderServer.Remoting;
using SolviRia.FinalBuilderServer.Management.Authentication;
using SolviRia.FinalBuilderServer.Management.Remoting;
using SolviRia.FinalBuilderServer.ServerAPI;

namespace SolviRia.FinalBuilderServer.Web.Services
{
	[WebService(Namespace = "http://buildserver.example/FinalBuilderServer/Services")]
	[WebServiceBinding(ConformsTo = WsiProfiles.BasicProfile1_1)]
	[System.ComponentModel.ToolboxItem(false)]
	public class Variables : WebService
	{
		[WebMethod]
		public string Authenticate(String username, String password)
		{
			MachineIdentifier clientId = new MachineIdentifier(HttpContext.Current.Request.UserHostAddress);
			MachineIdentifier serverId = new MachineIdentifier(HttpContext.Current.Server.MachineName);
			String authToken = null;
			ManagementHelper.AuthenticationService(s => authToken = s.Authenticate(clientId, username, password, serverId));
			return authToken;
		}

		[WebMethod]
		public void SetValue(String authenticationToken, String projectName, String variableName, string value)
		{
			// Null and empty strings are both rejected. The value itself is not checked, so it may
			// be null or empty.
			if (string.IsNullOrEmpty(authenticationToken))
			{
				throw new ArgumentNullException("authenticationToken");
			}
			if (string.IsNullOrEmpty(projectName))
			{
				throw new ArgumentNullException("projectName");
			}
			if (string.IsNullOrEmpty(variableName))
			{
				throw new ArgumentNullException("variableName");
			}
			var manager = RemotingHelper.CreateProxy<IFBServerManager>();
			var project = manager.GetProject(authenticationToken, projectName);
			// Checking first means an unknown name raises a descriptive InvalidOperationException
			// instead of failing in the indexer.
			if (!project.VariablesToSet.Contains(variableName))
			{
				throw new InvalidOperationException(string.Format("The project '{0}' does not contain a variable with name '{1}'.", projectName, variableName));
			}
			var variable = project.VariablesToSet[variableName];
			variable.Value = value;
			// Changing the fetched variable is not enough; the change is sent to the server only
			// through this call.
			manager.UpdateProjectVariable(authenticationToken, projectName, variable);
		}

		[WebMethod]
		public void SetPromptValue(String authenticationToken, String projectName, String variableName, string value)
		{
			if (string.IsNullOrEmpty(authenticationToken))
			{
				throw new ArgumentNullException("authenticationToken");
			}
			if (string.IsNullOrEmpty(projectName))
			{
				throw new ArgumentNullException("projectName");
			}
			if (string.IsNullOrEmpty(variableName))
			{
				throw new ArgumentNullException("variableName");
			}
			var manager = RemotingHelper.CreateProxy<IFBServerManager>();
			var project = manager.GetProject(authenticationToken, projectName);
			if (!project.VariablesToSet.Contains(variableName))
			{
				throw new InvalidOperationException(string.Format("The project '{0}' does not contain a variable with name '{1}'.", projectName, variableName));
			}
			var variable = project.VariablesToSet[variableName];
			// A null Prompt means the variable has no prompt set up. This method only replaces the
			// values of an existing prompt.
			if (variable.Prompt == null)
			{
				throw new InvalidOperationException("This method can only be used to set prompt values, you need to use the web interface to configure the prompt type.");
			}
			variable.Prompt.Values = value;
			manager.UpdateProjectVariable(authenticationToken, projectName, variable);
		}
	}
}
