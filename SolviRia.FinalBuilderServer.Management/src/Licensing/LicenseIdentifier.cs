/*
 * Wraps a licence id string, trimmed on creation, with case-insensitive ordering, equality and
 * hashing that agree with one another, so ids work as dictionary keys and as LicensePool's key.
 * Both Equals overloads and both operators route through CompareTo.
 */
using System;
using SmartAssembly.Attributes;

namespace SolviRia.FinalBuilderServer.Management.Licensing
{
    /// <summary>
    /// The id a licence is known by; ids compare without regard to case.
    /// </summary>
    [Serializable]
    [DoNotObfuscateType]
    public sealed class LicenseIdentifier : IComparable<LicenseIdentifier>, IEquatable<LicenseIdentifier>
    {
        private readonly string _Id;

        public LicenseIdentifier(string id)
        {
            // Null and empty both throw ArgumentNullException.
            if (string.IsNullOrEmpty(id))
                throw new ArgumentNullException("id");
            _Id = id.Trim();
        }

        public int CompareTo(LicenseIdentifier other)
        {
            // Any id sorts after null, so nulls come first when sorting.
            if (ReferenceEquals(other, null))
                return 1;
            return string.Compare(_Id, other._Id, StringComparison.OrdinalIgnoreCase);
        }

        public bool Equals(LicenseIdentifier other)
        {
            // Because CompareTo returns 1 for null, Equals(null) is false.
            return CompareTo(other) == 0;
        }

        public override bool Equals(object obj)
        {
            return Equals(obj as LicenseIdentifier);
        }

        public override int GetHashCode()
        {
            // Hashing with the same ordinal ignore-case rule as CompareTo gives 'abc' and 'ABC'
            // the same hash, as well as making them equal.
            return StringComparer.OrdinalIgnoreCase.GetHashCode(_Id);
        }

        public static bool operator ==(LicenseIdentifier left, LicenseIdentifier right)
        {
            // Two nulls are equal, and a null left side is unequal to any id. A non-null left side
            // defers to Equals.
            if (ReferenceEquals(left, null))
                return ReferenceEquals(right, null);
            return left.Equals(right);
        }

        public static bool operator !=(LicenseIdentifier left, LicenseIdentifier right)
        {
            return !(left == right);
        }

        public override string ToString()
        {
            return _Id;
        }
    }
}
