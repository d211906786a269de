/*
 * Identifies a machine by its IP string, compares identifiers case-insensitively and treats a null
 * or empty IP as anonymous. GetHashCode uses the same invariant case-insensitive comparer, so
 * equal identifiers hash alike.
 */
using System;

namespace SolviRia.FinalBuilderServer.Management.Authentication
{
    [Serializable]
    public class MachineIdentifier : IEquatable<MachineIdentifier>
    {
        public string IP { get; private set; }

        public MachineIdentifier(string clientIP)
        {
            IP = clientIP;
        }

        public MachineIdentifier()
            : this(null)
        {

        }

        public bool IsAnonymous
        {
            get
            {
                // Anonymous clients are exempt from duplicate-record removal in
                // AuthenticationManager.
                return string.IsNullOrEmpty(IP);
            }
        }

        public override int GetHashCode()
        {
            return IP == null ? 0 : StringComparer.InvariantCultureIgnoreCase.GetHashCode(IP);
        }

        public override bool Equals(object obj)
        {
            return Equals(obj as MachineIdentifier);
        }

        #region IEquatable<MachineIdentifier> Members

        public bool Equals(MachineIdentifier other)
        {
            return other != null && string.Equals(IP, other.IP, StringComparison.InvariantCultureIgnoreCase);
        }

        #endregion
    }
}
