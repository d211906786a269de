/*
 * Exposes license management over WCF by delegating to the engine's LicenseProvider. Listing,
 * downloading and user-license removal first require a specific permission on the caller's
 * ClientAuthentication; the other calls go straight to the provider. Changes are persisted with
 * SaveConfiguration. The license counts combine LicenseProvider figures with the UserProvider's
 * active-user count.
 */
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.ServiceModel.Dispatcher;
using SolviRia.FinalBuilderServer.Logging;
using SolviRia.FinalBuilderServer.Management.Authentication;
using SolviRia.FinalBuilderServer.Management.Authorization;
using SolviRia.FinalBuilderServer.Management.Licensing;
using SolviRia.FinalBuilderServer.Management.Roles;
using SolviRia.FinalBuilderServer.Management.Users;

namespace SolviRia.FinalBuilderServer.Management.Remoting
{
    /// <summary>
    /// IncludeExceptionDetailInFaults sends the details of server-side exceptions to clients inside
    /// the returned faults.
    /// </summary>
    [ServiceBehavior(IncludeExceptionDetailInFaults = true)]
    internal class LicenseService : ILicenseService
    {
        public License[] GetLicenses(ClientAuthentication authentication)
        {
            authentication.CheckAuthenticatedWithPermission(Permission.ViewLicenses);
            return ManagementMain.Engine.LicenseProvider.GetLicenses();
        }

        public string GetLicenseData(ClientAuthentication authentication, string licenseId)
        {
            authentication.CheckAuthenticatedWithPermission(Permission.DownloadLicenses);
            return ManagementMain.Engine.LicenseProvider.GetLicenseData(new LicenseIdentifier(licenseId));
        }

        public int GetLicenseCount(LicenseType type)
        {
            // Only user licenses are counted; any other LicenseType reports 0.
            if (type == LicenseType.User)
                return ManagementMain.Engine.LicenseProvider.UserLicenseCount;

            return 0;
        }

        public int GetUnusedLicenseCount(LicenseType type)
        {
            // Free seats are the license count minus the active users, so the result can be
            // negative: 10 licenses and 12 active users give -2.
            if (type == LicenseType.User)
                return ManagementMain.Engine.LicenseProvider.UserLicenseCount - ManagementMain.Engine.UserProvider.ActiveUserCount;

            return 0;
        }

        public void AddLicense(string licenseData)
        {
            // A LicenseException becomes a typed FaultException<LicenseFault> with the same
            // message, so clients can catch it as a declared fault; other exceptions pass through
            // unchanged.
            try
            {
                ManagementMain.Engine.LicenseProvider.AddLicenses(licenseData);
            }
            catch (LicenseException ex)
            {
                throw new FaultException<LicenseFault>(new LicenseFault(), ex.Message);
            }

            // Reached only when AddLicenses did not throw, so a rejected license leaves the saved
            // configuration as it was.
            ManagementMain.Engine.SaveConfiguration();
        }

        public void RemoveUserLicense(ClientAuthentication authentication, string licenseId)
        {
            authentication.CheckAuthenticatedWithPermission(Permission.RemoveLicenses);
            // Removal runs before the limit check, so the check sees the reduced license count. If
            // the active users now reach the limit, ResetActiveUsers receives one more than the
            // remaining license count.
            ManagementMain.Engine.LicenseProvider.RemoveUserLicense(new LicenseIdentifier(licenseId));
            if (ManagementMain.Engine.LicenseProvider.UserLicenseLimitReeched(ManagementMain.Engine.UserProvider.ActiveUserCount))
                ManagementMain.Engine.UserProvider.ResetActiveUsers(ManagementMain.Engine.LicenseProvider.UserLicenseCount + 1);
            
            ManagementMain.Engine.SaveConfiguration();
        }

        public string[] GetLicenseeNames()
        {
            return ManagementMain.Engine.LicenseProvider.GetLicenseeNames();
        }

        public void RegisterServer(string server)
        {
            ManagementMain.Engine.LicenseProvider.RegisterServer(server);
        }

        public string[] GetRegisteredServers()
        {
            return ManagementMain.Engine.LicenseProvider.GetRegisteredServers();
        }
    }
}
