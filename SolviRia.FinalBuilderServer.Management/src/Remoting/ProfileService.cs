/*
 * Reads and writes per-user profile properties over WCF, checking ClientAuthentication before
 * delegating to the engine's ProfileProvider. A caller can read only their own values. Changing or
 * removing another user's value requires ModifyUsers. Every change is followed by SaveProfiles, so
 * it is persisted within the same call.
 */
using System.ServiceModel;
using SolviRia.FinalBuilderServer.Management.Authentication;
using SolviRia.FinalBuilderServer.Management.Authorization;
using SolviRia.FinalBuilderServer.Management.Profiles;
using SolviRia.FinalBuilderServer.Management.Roles;

namespace SolviRia.FinalBuilderServer.Management.Remoting
{
    [ServiceBehavior(IncludeExceptionDetailInFaults = true)]
    internal class ProfileService : IProfileService
    {
        public string GetValue(ClientAuthentication authentication, string username, ProfileProperty property)
        {
            authentication.CheckAuthenticated();
            string requestingUsername = authentication.GetUsername();
            
            // The comparison ignores case using invariant culture. A mismatch throws even for
            // callers who hold ModifyUsers, so GetValue only returns the caller's own properties.
            if (string.Compare(requestingUsername, username, System.StringComparison.InvariantCultureIgnoreCase) != 0)
                throw new UserNotAuthorizedException();

            return ManagementMain.Engine.ProfileProvider.GetProfileProperty(username, property);
        }

        public void SetValue(ClientAuthentication authentication, string username, ProfileProperty property, string value)
        {
            authentication.CheckAuthenticated();
            string requestingUsername = authentication.GetUsername();

            // Compare with ignoreCase true uses the current culture, unlike GetValue's invariant
            // comparison; acting on another user requires ModifyUsers.
            if (string.Compare(requestingUsername, username, true)!=0)
            {
                if (!authentication.UserHasPermission(Permission.ModifyUsers))
                    throw new UserNotAuthorizedException();
            }

            ManagementMain.Engine.ProfileProvider.UpdateProfileProperty(username, property, value);
            // Profiles are saved after every single update rather than being batched.
            ManagementMain.Engine.ProfileProvider.SaveProfiles();
        }

        public void RemoveValue(ClientAuthentication authentication, string username, ProfileProperty property)
        {
            authentication.CheckAuthenticated();
            string requestingUsername = authentication.GetUsername();

            if (string.Compare(requestingUsername, username, true)!=0)
            {
                if (!authentication.UserHasPermission(Permission.ModifyUsers))
                    throw new UserNotAuthorizedException();
            }

            ManagementMain.Engine.ProfileProvider.DeleteProfileProperty(username, property);
            ManagementMain.Engine.ProfileProvider.SaveProfiles();
        }

        /// <summary>
        /// Only authentication is checked here, with no username match, so any signed-in caller can
        /// ask whether another user has a property.
        /// </summary>
        public bool HasValue(ClientAuthentication authentication, string username, ProfileProperty property)
        {
            authentication.CheckAuthenticated();
            return ManagementMain.Engine.ProfileProvider.HasProfileProperty(username, property);
        }
    }
}
