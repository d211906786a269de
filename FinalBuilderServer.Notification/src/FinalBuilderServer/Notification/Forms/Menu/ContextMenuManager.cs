/*
 * Tracks one section's items inside the shared ContextMenu under string keys, using a separator as
 * an anchor that marks the bottom of the section. Add inserts at the anchor's index, which pushes
 * the anchor down, so later items appear below earlier ones. InsertBefore and InsertAfter place an
 * item next to another item already in the menu instead. RemoveAll takes out every tracked item
 * and the anchor; the next Add or Insert recreates the anchor at Position.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace FinalBuilderServer.Notification.Forms.Menu
{
    internal class ContextMenuManager
    {
        private ContextMenu _menu;
        private ToolStripSeparator _anchor;
        private Dictionary<string, ToolStripItem> _items;

        internal int Position { get; set; }

        internal ContextMenuManager(ContextMenu menu, int position)
        {
            _menu = menu;
            Position = position;
            _items = new Dictionary<string, ToolStripItem>();
            Create();
        }

        private void Create()
        {
            if (_anchor == null)
            {
                _anchor = new ToolStripSeparator();

                // Position is clamped to 0 through Count-1; e.g. Position 7 in a 5-item menu gives
                // index 4, so the anchor goes before the last item rather than at the end.
                int index = Math.Max(0, Position);
                index = Math.Min(index, _menu.Items.Count - 1);

                _menu.Items.Insert(index, _anchor);
            }
        }

        internal void Add(string key, ToolStripItem item)
        {
            if (_anchor == null)
                Create();

            int anchorIndex = _menu.Items.IndexOf(_anchor);

            // Dictionary.Add throws on a duplicate key before the menu is touched, so callers
            // check Contains first.
            _items.Add(key, item);

            if (anchorIndex == 0)
                _menu.Items.Insert(0, item);
            else
                _menu.Items.Insert(anchorIndex, item);
        }

        internal void InsertBefore(string key, ToolStripItem item, ToolStripItem existingItem)
        {
            if (_anchor == null)
                Create();

            int anchorIndex = _menu.Items.IndexOf(existingItem);

            _items.Add(key, item);
            _menu.Items.Insert(anchorIndex, item);
        }

        internal void InsertAfter(string key, ToolStripItem item, ToolStripItem existingItem)
        {
            if (_anchor == null)
                Create();

            int anchorIndex = _menu.Items.IndexOf(existingItem);

            _items.Add(key, item);
            // When existingItem is the last menu item the new item is appended; otherwise it goes
            // directly after it.
            if (anchorIndex == _menu.Items.Count - 1)
                _menu.Items.Add(item);
            else 
                _menu.Items.Insert(anchorIndex + 1, item);
        }

        internal void Remove(string key)
        {
            if (_items.ContainsKey(key))
            {
                _menu.Items.Remove(_items[key]);
            }
            // Removing an unknown key does nothing.
            _items.Remove(key);
        }
        
        internal void RemoveAll()
        {
            foreach (KeyValuePair<string, ToolStripItem> item in _items)
            {
                _menu.Items.Remove(item.Value);
            }
            _items.Clear();
            // Nulling the anchor lets Create build a new one on the next Add or Insert.
            _menu.Items.Remove(_anchor);
            _anchor = null;
        }

        internal Boolean Contains(String key)
        {
            return _items.ContainsKey(key);
        }

        internal ToolStripItem this[String key] 
        { 
            get
            {
                return _items[key];
            }        
        }

        /// <summary>
        /// Unlike the indexer, which throws for an unknown key, this returns null.
        /// </summary>
        internal ToolStripItem Find(String key)
        {
            if(_items.ContainsKey(key))
                return _items[key];
            return null;
        }
    }
}
