/*
 * Stores values of one type under string keys in a dictionary, with no locking and no expiry.
 */
using System.Collections.Generic;

namespace SolviRia.FinalBuilderServer
{
    internal class Cache<T>
    {
        private readonly Dictionary<string, T> _data;

        internal Cache()
        {
            _data = new Dictionary<string, T>();
        }

        internal bool IsCached(string key)
        {
            return _data.ContainsKey(key);
        }

        /// <summary>
        /// Adding a key that already exists overwrites its value, where Dictionary.Add would throw.
        /// </summary>
        internal void Add(string key, T data)
        {
            if (_data.ContainsKey(key))
            {
                _data[key] = data;
                return;
            }
            
            _data.Add(key, data);
        }

        /// <summary>
        /// A missing key returns default(T), so a stored null reads the same as an absent entry;
        /// IsCached tells the two apart.
        /// </summary>
        internal T GetCachedItem(string key)
        {
            if (_data.ContainsKey(key))
                return _data[key];

            return default(T);
        }

        internal void Remove(string key)
        {
            _data.Remove(key);
        }
    }
}
