/*
 * String equality that ignores case, for use on keys; hashing lowercases first so strings equal
 * apart from case hash alike, and null hashes to 0.
 */
using System;
using System.Collections.Generic;

namespace SolviRia.FinalBuilderServer.Management
{
    class CaseInsensitiveKeyComparer : IEqualityComparer<string>
    {
        #region IEqualityComparer<string> Members

        public bool Equals(string x, string y)
        {
            return string.Compare(x, y, true /*ignoreCase*/) == 0;
        }

        public int GetHashCode(string obj)
        {
            if (obj == null)
            {
                return 0;
            }
            return obj.ToLower().GetHashCode();
        }

        #endregion
    }
}
