using System;
using System.Xml.Serialization;

namespace SolviRia.FinalBuilderServer.Build.Log_Manager
{
    /// <summary>
    /// Represents a subset of items and details of the whole collection.
    /// </summary>
    /// <typeparam name="T"></typeparam>
    [Serializable]
    public class Subset<T>
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="Subset&lt;T&gt;"/> class.
        /// </summary>
        public Subset()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="Subset&lt;T&gt;"/> class.
        /// </summary>
        /// <param name="items">The items.</param>
        /// <param name="startIndex">Start index.</param>
        /// <param name="totalCount">The total count.</param>
        public Subset(T[] items, int startIndex, int totalCount)
        {
            Items = items;
            StartIndex = startIndex;
            TotalCount = totalCount;
        }
        /// <summary>
        /// The start index for the whole collection.
        /// </summary>
        /// <value>The start index.</value>
        public int StartIndex { get; set; }

        /// <summary>
        /// Gets or sets the total count.
        /// </summary>
        /// <value>The total count.</value>
        public int TotalCount { get; set; }

        /// <summary>
        /// Gets the count of the wrapped items.
        /// </summary>
        /// <value>The count.</value>
        [XmlIgnore]
        public int Count
        {
            // Derived from Items and marked XmlIgnore, so it is never serialized. A null Items
            // array counts as zero items rather than throwing.
            get
            {
                if (Items == null)
                    return 0;

                return Items.Length;
            }
        }

        /// <summary>
        /// Gets a value indicating whether we are end of the whole collection.
        /// </summary>
        /// <value><c>true</c> if at end; otherwise, <c>false</c>.</value>
        [XmlIgnore]
        public bool AtEnd
        {
            get
            {
                // Items must be set before this is read. StartIndex counts from 1, as in AtStart:
                // StartIndex 41 with 10 items and TotalCount 50 gives 51 > 50, so the subset is at
                // the end, while StartIndex 11 with 10 items of 21 leaves the 21st for a next page.
                return StartIndex + Items.Length > TotalCount;
            }
        }

        /// <summary>
        /// Gets a value indicating whether we are at the start of the whole collection.
        /// </summary>
        /// <value><c>true</c> if at start; otherwise, <c>false</c>.</value>
        [XmlIgnore]
        public bool AtStart
        {
            get
            {
                // Only a subset whose StartIndex is exactly 1 counts as the start of the whole
                // collection.
                return StartIndex == 1;
            }
        }

        /// <summary>
        /// The subset of items
        /// </summary>
        /// <value>The items.</value>
        public T[] Items { get; set; }
    }
}
