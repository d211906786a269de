/*
 * A list of names whose Rename replaces every entry equal to the old name, using the
 * case-sensitive, ordinal == comparison.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace SolviRia.FinalBuilderServer.Management.Users
{
    [Serializable]
    internal class NameList : List<String>
    {
        public void Rename(string oldname, string newname)
        {
            for (int i = 0; i < this.Count; i++)
            {
                if (this[i] == oldname)
                {
                    this[i] = newname;
                }
            }
        }
    }
}
