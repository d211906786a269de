/*
 * Declares the internal operations for adding, querying, removing and persisting licenses and
 * registered servers; LoadLicenses and SaveLicenses move the license set between memory and
 * storage.
 */
namespace SolviRia.FinalBuilderServer.Management.Licensing
{
    internal interface ILicenseProvider
    {
        void RemoveUserLicense(LicenseIdentifier licenseId);
        License[] GetUserLicenses();
        License GetUserLicense(LicenseIdentifier licenseId);

        int UserLicenseCount { get; }
        /// <summary>
        /// The active user count is passed in by the caller rather than looked up by the provider.
        /// </summary>
        bool UserLicenseLimitReeched(int activeUserCount);

        void AddLicenses(string licenseString);
        License[] GetLicenses();

        void LoadLicenses();
        void SaveLicenses();

        string GetLicenseData(LicenseIdentifier licenseId);
        string[] GetLicenseeNames();

        void RegisterServer(string server);
        string[] GetRegisteredServers();
    }
}
