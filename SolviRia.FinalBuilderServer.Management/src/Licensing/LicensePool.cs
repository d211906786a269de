using System;
using System.Collections.ObjectModel;
using System.Linq;

namespace SolviRia.FinalBuilderServer.Management.Licensing
{
    /// <summary>
    /// The licences of one type, keyed by id.
    /// </summary>
    [Serializable]
    public class LicensePool : KeyedCollection<LicenseIdentifier, License>
    {
        private readonly LicenseType _Type;

        public LicensePool(LicenseType type)
        {
            _Type = type;
        }

        protected override LicenseIdentifier GetKeyForItem(License item)
        {
            return item.LicenseId;
        }

        /// <summary>The seats of all licences held.</summary>
        public int LicenseCount
        {
            get { return this.Sum(license => license.Quantity); }
        }

        /// <summary>
        /// Beside the licensed seats one user may always be active (the administrative user that
        /// runs without a licence), so the limit is reached at one more than the seats.
        /// </summary>
        public bool LimitReached(int activeUsers)
        {
            return activeUsers >= LicenseCount + 1;
        }

        public License[] ToArray()
        {
            return this.ToArray<License>();
        }
    }
}
