using System.Collections.Generic;
using System.Web.UI.WebControls;

namespace SolviRia.FinalBuilderServer.Web.Classes
{
    /// <summary>
    /// Provides a much better checkbox list
    /// </summary>
    public class BetterCheckBoxList : CheckBoxList
    {
        /// <summary>
        /// Gets the checked items
        /// </summary>
        /// <returns>List of all currently checked values</returns>
        public string[] GetCheckedItems()
        {
            // make a local list to scoop up the items
            var items = new List<string>();

            // get a list of all the items currently checked
            foreach (ListItem listItem in Items)
            {
                // Selected is the checked state. The Text of each checked item is collected, not
                // its Value, so callers get the displayed text.
                if (listItem.Selected)
                    items.Add(listItem.Text);
            }

            // return the list
            return items.ToArray();
        }

        /// <summary>
        /// Indicates if the current collection contains the text specified
        /// </summary>
        /// <param name="itemText">Value to check for in the collection</param>
        /// <returns>True if the value exists, false otherwise</returns>
        public bool Contains(string itemText)
        {
            foreach (ListItem item in Items)
            {
                // Matching is on Text only, exact and case-sensitive.
                if (item.Text == itemText) return true;
            }

            return false;
        }

        /// <summary>
        /// Removes the item specified
        /// </summary>
        /// <param name="itemText">Value to remove from the collection</param>
        public void Remove(string itemText)
        {
            foreach (ListItem item in Items)
            {
                if (item.Text != itemText) continue;

                // Removing while enumerating Items would invalidate the enumerator, so the loop
                // stops right after the first match; later duplicates stay.
                Items.Remove(item);
                break;
            }
        }
    }
}
