/*
 * Keeps licenses in memory in a LicenseStore, loaded from and saved to an encrypted XML file whose
 * path is set at construction. Only User-type licenses are accepted: AddLicenses validates every
 * one of them before adding any, so one bad license leaves the store unchanged. A license whose id
 * is already present replaces the stored one. Registered server names live only in memory and are
 * not saved with the licenses.
 */
using System;
using System.Collections.Generic;
using System.IO;
using SmartAssembly.Attributes;
using System.Xml.Serialization;

namespace SolviRia.FinalBuilderServer.Management.Licensing
{
	[DoNotObfuscateType]
	internal class XmlLicenseProvider : ILicenseProvider
	{
		/// <summary>
		/// RSA public key in XML key format; every User license passed to AddLicenses is verified
		/// against it.
		/// </summary>
		private const string PublicKey = "<RSAKeyValue><Modulus>1CisyJ41UZedbcA68/7ZCYXpwvpYnAWm1gYL21opoPpTrtYO/Nw0jrYg3tztg/sLnB5x2MXEmJPwYl+2L+dGpK1r6p2MBtDfVxH9286ir09Ig/Yv0HzEtrlZ+sJ8Ic8c1Iv8gjldPXtJQ/r+iCFwJBtUNs5eM2ERXIQ0dWv6YC8=</Modulus><Exponent>AQAB</Exponent></RSAKeyValue>";

		
		private readonly string _LicenseDataFilePath;
		
		private LicenseStore _Licenses;
		/// <summary>
		/// In-memory list of server names without duplicates; SaveLicenses does not write it.
		/// </summary>
		private List<string> _knownServers;

		public XmlLicenseProvider(string dataFilePath)
		{
			_Licenses = new LicenseStore();
			_LicenseDataFilePath = dataFilePath;
			this._knownServers = new List<string>();
		}
		
		
		public void RemoveUserLicense(LicenseIdentifier licenseId)
		{
			// An unknown id throws LicenseNotFoundException instead of being silently ignored.
			if (!_Licenses.Users.Contains(licenseId)) {
				throw new LicenseNotFoundException(licenseId);
			}
			_Licenses.Users.Remove(licenseId);
		}
		
		public License[] GetUserLicenses()
		{
			return _Licenses.Users.ToArray();
		}

		public License GetUserLicense(LicenseIdentifier licenseId)
		{
			if (!_Licenses.Users.Contains(licenseId)) {
				throw new LicenseNotFoundException(licenseId);
			}
			return _Licenses.Users[licenseId];
		}
		
		public int UserLicenseCount
		{
			get
			{
				return _Licenses.Users.LicenseCount;
			}
		}
		
		public bool UserLicenseLimitReeched(int activeUserCount)
		{
			return _Licenses.Users.LimitReached(activeUserCount);
		}
		
		public void AddLicenses(string licenseData)
		{
			// Every parsed license is checked first, so the first invalid one throws before
			// anything is added.
			var licenses = LicenseSerializer.Deserialize(licenseData);

			// Make sure the licenses are all valid
			foreach (var license in licenses) {
				// Licenses of other types are neither validated nor stored.
				if (license.Type == LicenseType.User) {
					LicenseValidator.Validate(license,PublicKey);
				}
			}
			
			// Add the licenses
			foreach (var license in licenses) {
				if (license.Type == LicenseType.User) {
					// The old entry is removed before the new one is added, so an existing id is
					// replaced.
					if (_Licenses.Users.Contains(license.LicenseId)) {
						_Licenses.Users.Remove(license.LicenseId);
					}
					_Licenses.Users.Add(license);
				}
			}
		}
		
		public License[] GetLicenses()
		{
			return _Licenses.Users.ToArray();
		}
		
		public string GetLicenseData(LicenseIdentifier licenseId)
		{
			if (_Licenses.Users.Contains(licenseId)) {
				return LicenseSerializer.Serialize(new [] { _Licenses.Users[licenseId] });
			}
			
			// An unknown id throws LicenseNotFoundException, as in the other lookups.
			throw new LicenseNotFoundException(string.Format("The license with Id '{0}' could not be found.",licenseId));
		}
		
		public void LoadLicenses()
		{
			// Check to see if the data file specified already exists, if it doesn't then there's nothing to load!
			if (File.Exists(_LicenseDataFilePath)) {
				// Replaces the whole in-memory store. When the file is missing, the current store
				// is kept as it is.
				_Licenses = SerializationHelper.DeserializeFromEncryptedXml<LicenseStore>(_LicenseDataFilePath, new Type[0]);
			}
		}
		
		public void SaveLicenses()
		{
			SerializationHelper.SerializeAsEncryptedXml<LicenseStore>(_LicenseDataFilePath,_Licenses,true, new Type[0]);
		}


        /// <summary>
        /// Collects distinct, non-empty licensee names in the order first seen.
        /// </summary>
        public string[] GetLicenseeNames()
        {
            List<string> licenseeNames = new List<string>();
            foreach (var license in GetUserLicenses())
            {
                if (!string.IsNullOrEmpty(license.LicenseeName) && !licenseeNames.Contains(license.LicenseeName))
                {
                    licenseeNames.Add(license.LicenseeName);
                }
            }
            return licenseeNames.ToArray();
        }

        /// <summary>
        /// Ignores a name that is already registered.
        /// </summary>
        public void RegisterServer(string server)
        {
           if(!this._knownServers.Contains(server))
           {
                this._knownServers.Add(server);
           }          
        }

        public string[] GetRegisteredServers()
        {
            return _knownServers.ToArray();
        }
	}
}
