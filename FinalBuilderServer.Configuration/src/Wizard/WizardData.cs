/*
 * String-keyed bag of values that every wizard page reads and writes and that the writer later
 * receives.
 */
using System.Collections.Generic;

namespace FinalBuilderServer.Configuration.Wizard
{
    public class WizardData
    {
        private Dictionary<string, object> _items;

        public WizardData()
        {
            _items = new Dictionary<string, object>();
        }

        /// <summary>
        /// Returns default(T) for a missing key; a stored value of an incompatible type throws
        /// InvalidCastException.
        /// </summary>
        public T GetValue<T>(string key)
        {
            if (_items.ContainsKey(key))
            {
                return (T)_items[key];
            }
            else
            {
                return default(T);
            }
        }

        /// <summary>
        /// Adds a new key or overwrites the value already stored under it.
        /// </summary>
        public void SetValue(string key, object value)
        {
            if (_items.ContainsKey(key))
            {
                _items[key] = value;
            }
            else { _items.Add(key, value); }
        }

        public bool Exists(string key)
        {
            return _items.ContainsKey(key);
        }
    }
}
