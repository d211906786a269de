/*
 * Thin access layer over the management service: every call goes through ServiceDirectory.Use,
 * with the host and port taken from ApplicationConfiguration. Exceptions from the service
 * propagate to the caller, except in IsContactable, which turns them into false.
 */
using System;

using SolviRia.FinalBuilderServer.Common;
using SolviRia.FinalBuilderServer.Management;
using SolviRia.FinalBuilderServer.Management.Remoting;

namespace SolviRia.FinalBuilderServer.Remoting
{
    public static class ManagementHelper
    {
        public static bool IsContactable
        {
            get
            {
                try
                {
              
                    // The HasDefaultUser result is discarded. True only means the call completed
                    // without throwing, and any exception at all yields false.
                    ServiceDirectory.Use<IAuthenticationService>(a => a.HasDefaultUser(), ApplicationConfiguration.ManagementServiceHostName, ApplicationConfiguration.ManagementServicePort);
                    return true;
                }
                catch
                {
                    return false;
                }
            }
        }

        public static void RegisterServer()
        {
            ServiceDirectory.Use<ILicenseService>(a => a.RegisterServer(Environment.MachineName),
                                      ApplicationConfiguration.ManagementServiceHostName,
                                      ApplicationConfiguration.ManagementServicePort);
        }
        
        public static void UsersService(Action<IUsersService> action)
        {
            ServiceDirectory.Use(action, ApplicationConfiguration.ManagementServiceHostName, ApplicationConfiguration.ManagementServicePort);
        }

        public static void AuthenticationService(Action<IAuthenticationService> action)
        {
            ServiceDirectory.Use(action, ApplicationConfiguration.ManagementServiceHostName, ApplicationConfiguration.ManagementServicePort);
        }

        public static void AuthorizationService(Action<IAuthorizationService> action)
        {
            ServiceDirectory.Use(action, ApplicationConfiguration.ManagementServiceHostName, ApplicationConfiguration.ManagementServicePort);
        }

        public static void LicensingService(Action<ILicenseService> action)
        {
            ServiceDirectory.Use(action, ApplicationConfiguration.ManagementServiceHostName, ApplicationConfiguration.ManagementServicePort);
        }

        internal static String GetUsersName(String username)
        {
            Management.Users.User user = null;
            // The lambda captures user, so it holds the service's answer after Use returns. A null
            // user falls back to returning the login name unchanged.
            ServiceDirectory.Use<IUsersService>(a => user = a.GetUser(username), ApplicationConfiguration.ManagementServiceHostName, ApplicationConfiguration.ManagementServicePort);
            if (user != null)
            {
                return user.FullName;
            }
            else
            {
                return username;
            }
        }
    }
}
