using System.ServiceModel;
using SolviRia.FinalBuilderServer.Management.Authentication;
using SolviRia.FinalBuilderServer.Management.Authorization;
using SolviRia.FinalBuilderServer.Management.Licensing;

namespace SolviRia.FinalBuilderServer.Management.Remoting
{
    /// <summary>
    /// Provides an interface for clients to license information.
    /// </summary>
    [ServiceContract]
    public interface ILicenseService
    {
        #region Public Methods

        /// <summary>
        /// Gets the licenses.
        /// </summary>
        /// <param name="authentication">The client authentication.</param>
        /// <returns></returns>
        [OperationContract]
        [FaultContract(typeof(AuthenticationFault))]
        [FaultContract(typeof(UserNotAuthorizedException))]
        License[] GetLicenses(ClientAuthentication authentication);

        /// <summary>
        /// Gets the license data.
        /// </summary>
        /// <param name="authentication">The client authentication.</param>
        /// <returns></returns>
        [OperationContract]
        [FaultContract(typeof(AuthenticationFault))]
        [FaultContract(typeof(UserNotAuthorizedException))]
        string GetLicenseData(ClientAuthentication authentication, string licenseId);

        /// <summary>
        /// Takes no authentication and returns the number of licences of the given kind.
        /// </summary>
        [OperationContract]
        int GetLicenseCount(LicenseType type);

        /// <summary>
        /// Returns the number of licences of the given kind that are not in use.
        /// </summary>
        [OperationContract]
        int GetUnusedLicenseCount(LicenseType type);

        /// <summary>
        /// Adds the license.
        /// </summary>
        /// <param name="licenseData">The license data.</param>
        [OperationContract]
        [FaultContract(typeof(LicenseFault))]
        void AddLicense(string licenseData);

        /// <summary>
        /// Removes the user license.
        /// </summary>
        /// <param name="authentication"></param>
        [OperationContract]
        [FaultContract(typeof(AuthenticationFault))]
        [FaultContract(typeof(UserNotAuthorizedException))]
        void RemoveUserLicense(ClientAuthentication authentication, string licenseId);

        #endregion

        /// <summary>
        /// Takes no authentication and lists the licensee names.
        /// </summary>
        [OperationContract]
        string[] GetLicenseeNames();

        /// <summary>
        /// Registers the server the client hosts.
        /// </summary>
        [OperationContract]
        void RegisterServer(string server);

        /// <summary>
        /// Lists the servers registered through RegisterServer.
        /// </summary>
        [OperationContract]
        string[] GetRegisteredServers();
    }
}
