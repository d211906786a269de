/*
 * Orders ListView rows by the text of the sub-item at Column, ignoring case under the current
 * culture, and reverses the order when Direction is Descending.
 */
using System;
using System.Collections;
using System.Windows.Forms;

namespace FinalBuilderServer.Notification.Forms
{
    /// <summary>
    /// Compares list items by the text of one column.
    /// </summary>
    internal class IndexBasedColumnSorter : IComparer
    {
        internal int Column { get; set; }

        internal SortOrder Direction { get; set; }

        public int Compare(object x, object y)
        {
            // Column must be a valid sub-item index for both rows, or the SubItems indexer throws.
            int result = String.Compare(((ListViewItem)x).SubItems[Column].Text, ((ListViewItem)y).SubItems[Column].Text, StringComparison.CurrentCultureIgnoreCase);
            // Ascending and None both keep the comparison as it is.
            return Direction == SortOrder.Descending ? -result : result;
        }
    }
}
