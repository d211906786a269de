using System;
using System.Collections.Generic;
using System.Web.UI.WebControls;

namespace SolviRia.FinalBuilderServer.Web
{
    public static class EnumBinder
    {
        public delegate String GetName(Object value);
        /// <summary>
        /// T must be an enum, or Enum.GetValues throws. Each item's value is the member name, which
        /// callers turn back with Enum.Parse. Every member equal to excludedValue is skipped,
        /// including aliases with the same number.
        /// </summary>
        public static ListItem[] GetItems<T>(GetName getNameDelegate, T excludedValue)
        {
            Type enumType = typeof(T);

            List<ListItem> list = new List<ListItem>();

            foreach (Object value in Enum.GetValues(enumType))
            {
                //If the value is equal to to the excluded value, we do not include this item
                if (!excludedValue.Equals((T)value))
                    list.Add(new ListItem(getNameDelegate(value), value.ToString()));
            }

            return list.ToArray();

        }
    }
}
