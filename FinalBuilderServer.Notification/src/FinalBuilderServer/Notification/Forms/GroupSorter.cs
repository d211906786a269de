/*
 * Orders group names so that null or empty names sort after every named group; two empty names
 * compare equal, and other names use String.Compare.
 */
using System;
using System.Collections.Generic;

namespace FinalBuilderServer.Notification.Forms
{
    public class GroupSorter : IComparer<string> 
    {
        #region IComparer<string> Members

        public int Compare(string x, string y)
        {
            if(String.IsNullOrEmpty(x))
                return String.IsNullOrEmpty(y) ? 0 : 1;
            if(String.IsNullOrEmpty(y))
                return -1;

            return String.Compare(x, y);
        }

        #endregion
    }
}
