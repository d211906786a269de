using Microsoft.Win32;
using System;

namespace SolviRia.FinalBuilderServer {
    /// <summary>
    /// Utility class with functions to Set and Revert a registry value
    /// </summary>
    [Serializable]
    public class RegistryChanger {
        /// <summary>
        /// This holds the value seen before the first Set. It stays null when the value did not
        /// exist, and Revert then deletes the value.
        /// </summary>
        private object _current;
        private bool _hasSet;

        /// <summary>
        /// Constructor - construct with the required parameters.
        /// </summary>
        /// <param name="hive">The registry hive to use</param>
        /// <param name="key">The registry key</param>
        /// <param name="name">The registry value name</param>
        /// <param name="kind">The registry value data type</param>
        public RegistryChanger(RegistryKey hive, string key, string name, RegistryValueKind kind) {
            Key = key;
            Name = name;
            Kind = kind;
            Hive = hive;
        }

        /// <summary>
        /// The registry key
        /// </summary>
        public string Key { get; private set; }

        /// <summary>
        /// The registry value name
        /// </summary>
        public string Name { get; private set; }
        /// <summary>
        /// The data type of the registry value data
        /// </summary>
        public RegistryValueKind Kind { get; private set; }
        /// <summary>
        /// The registry hive to be used.
        /// </summary>
        public RegistryKey Hive { get; private set; }

        /// <summary>
        /// Sets the new value for the registry entry.
        /// </summary>
        /// <param name="value">The new value for the registry entry</param>
        public void Set(object value) {
            RegistryKey reg = null;
            try {
                // The key is opened writable, and created if it is missing. A key created this way
                // is left in place by Revert.
                reg = Hive.OpenSubKey(Key, true);

                if (reg == null)
                {
                    //we must create the entry in this one.
                    reg = Hive.CreateSubKey(Key);
                }

                // Each call to Set replaces the saved value, so calling Set twice means Revert
                // restores the first new value, not the original one.
                _current = reg.GetValue(Name, null);
                reg.SetValue(Name, value, Kind);
                _hasSet = true;
            }
            finally {
                if (reg != null) {
                    reg.Close();
                }
            }
        }

        /// <summary>
        /// Revert to the original registry value
        /// </summary>
        public void Revert() {
            // Revert does nothing until Set has succeeded. _hasSet is not cleared afterwards, so
            // calling Revert again repeats the restore.
            if (_hasSet) {
                using (var reg = Hive.OpenSubKey(Key, true)) {
                    if (_current == null) {
                        // DeleteValue throws if the value has already been removed.
                        reg.DeleteValue(Name);
                    }
                    else {
                        reg.SetValue(Name, _current, Kind);

                    }
                }

            }
        }
    }
}
