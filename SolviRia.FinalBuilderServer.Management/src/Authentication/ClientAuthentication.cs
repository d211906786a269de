/*
 * Carries a caller's token, its lowercase machine name and an optional project id as one value,
 * and turns them into checks against the management engine. The machine name comes from
 * Environment.MachineName when the value is built, so it names the process that built it. The
 * Check methods first confirm the token through the engine's authentication manager, then ask its
 * authorization manager, passing the machine name as the server name along with the project id.
 * Failure throws UserNotAuthenticatedException or UserNotAuthorizedException.
 */
using System;

namespace SolviRia.FinalBuilderServer.Management.Authentication
{
	[Serializable]
	public struct ClientAuthentication
	{
		private string _clientMachine;
		private string _authenticationToken;
		private string _projectId;
		
		public ClientAuthentication(string authenticationToken)
		{
			_authenticationToken = authenticationToken;
			_clientMachine = Environment.MachineName.ToLower();
			// A null project id means the authorization check skips the project-level allow and
			// deny lists.
			_projectId = null;
		}

		public ClientAuthentication(string authenticationToken, string projectId) : this(authenticationToken)	
		{
			_projectId = projectId;
		}

		public string AuthenticationToken
		{
			get { return _authenticationToken; }
		}

		public string ClientMachine
		{
			get { return _clientMachine; }
		}

		public string ProjectId
		{
			get { return _projectId; }
		}

		/// <summary>
		/// Value equality over all three fields using ordinal string comparison; machine names are
		/// lowercased at construction, so two values from the same machine compare equal.
		/// </summary>
		public override bool Equals(object obj)
		{
			if (!(obj is ClientAuthentication))
			{
				return false;
			}
			ClientAuthentication other = (ClientAuthentication)obj;
			return other._authenticationToken == _authenticationToken &&
					other._clientMachine == _clientMachine &&
					other._projectId == _projectId;
		}

		#region IAssocation Members

		public static bool operator ==(ClientAuthentication leftAssociation, ClientAuthentication rightAssociation)
		{
			return leftAssociation.Equals(rightAssociation);
		}

		public static bool operator !=(ClientAuthentication leftAssocation, ClientAuthentication rightAssociation)
		{
			return !leftAssocation.Equals(rightAssociation);
		}

		/// <summary>
		/// Shifting the machine and project hashes before OR-ing them mixes the three fields; equal
		/// values always give equal hashes, as Equals requires.
		/// </summary>
		public override int GetHashCode()
		{
			return (_authenticationToken == null ? 0 : _authenticationToken.GetHashCode()) |
					((_clientMachine == null ? 0 : _clientMachine.GetHashCode()) << 8) |
					((_projectId == null ? 0 : _projectId.GetHashCode()) << 16);
		}

		#endregion


		#region "Management Helper Methods"

        /// <summary>
        /// Throws UserNotAuthenticatedException when no record exists for the token; this call does
        /// not check expiry.
        /// </summary>
        internal string GetUsername()
        {
            return ManagementMain.Engine.Authentication.GetUsername(_authenticationToken);
        }

        internal bool IsAuthenticated()
        {
            return ManagementMain.Engine.Authentication.IsAuthenticated(_authenticationToken);
        }

        internal bool UserHasPermission(Roles.Permission aPermission)
        {
            return ManagementMain.Engine.Authorization.UserHasPermission(GetUsername(), aPermission, _clientMachine, _projectId);
        }

        internal bool UserHasPermissions(Roles.Permission[] permissions)
        {
            return ManagementMain.Engine.Authorization.UserHasPermission(GetUsername(), permissions, _clientMachine, _projectId);
        }

        internal void CheckAuthenticatedWithPermission(Roles.Permission aPermission)
        {
            CheckAuthenticated();
            if (!UserHasPermission(aPermission))
            {
                throw new SolviRia.FinalBuilderServer.Management.Authorization.UserNotAuthorizedException();
            }
        }

        /// <summary>
        /// Passes when the user holds any one of the permissions; an empty list checks
        /// authentication only, because the authorization manager returns true for zero
        /// permissions.
        /// </summary>
        internal void CheckAuthenticatedWithPermissions(params Roles.Permission[] permissions)
        {
            CheckAuthenticated();
            if (!UserHasPermissions(permissions))
            {
                throw new SolviRia.FinalBuilderServer.Management.Authorization.UserNotAuthorizedException();
            }
        }

        internal void CheckAuthenticated()
        {
            if (!IsAuthenticated())
            {
                throw new UserNotAuthenticatedException();
            }
        }

        #endregion
    }
}
