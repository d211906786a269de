using System;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace SolviRia.FinalBuilderServer.Mail.Notifications
{
    /// <summary>
    /// A read/write store of variables and values (names and values are supplied by the <see cref="NotificationVariable"/>
    /// class).
    /// </summary>
    [Serializable]
    public class NotificationVariableValueStore
    {
        private readonly Dictionary<String, String> _values;

        /// <summary>
        /// Gets or sets the synchronization method that will be called by <see cref="GetSnapshot()"/>
        /// before the snapshot is taken.
        /// </summary>
        /// <value>The synchronization method.</value>
        public UpdateMethod SynchronizationMethod { get; set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="NotificationVariableValueStore"/> class.
        /// </summary>
        public NotificationVariableValueStore()
        {
            _values = new Dictionary<string, string>();
        }

        /// <summary>
        /// Copies the entries into a new dictionary, so the new store does not share state with the
        /// source.
        /// </summary>
        private NotificationVariableValueStore(Dictionary<String, String> values)
        {
            _values = new Dictionary<string, string>(values);
        }

        /// <summary>
        /// Gets the values of the notification variable value sore.
        /// </summary>
        /// <value>The values.</value>
        public Dictionary<String, String> Values
        {
            // Returns the live dictionary, not a copy. Writes made through it bypass the
            // formatting done by SetValue.
            get { return _values; }
        }

        /// <summary>
        /// Sets the value.
        /// </summary>
        /// <param name="variable">The variable.</param>
        /// <param name="value">The value.</param>
        public void SetValue(NotificationVariable variable, String value)
        {
            String formattedValue;

            // Null and empty values skip the format method. Null is stored as an empty string.
            if (variable.FormatMethod != null && !String.IsNullOrEmpty(value))
                formattedValue = variable.FormatMethod(value);
            else
                formattedValue = value ?? string.Empty;

            // Setting an existing name overwrites its value, so each name holds at most one value.
            if (_values.ContainsKey(variable.Name))
                _values[variable.Name] = formattedValue;
            else
                _values.Add(variable.Name, formattedValue);
        }

        /// <summary>
        /// Gets the value.
        /// </summary>
        /// <param name="variable">The variable.</param>
        /// <returns></returns>
        public String GetValue(NotificationVariable variable)
        {
            if (_values.ContainsKey(variable.Name))
                return _values[variable.Name];

            // A variable that was never set reads as empty, the same as one set to an empty value.
            return String.Empty;
        }

        public KeyValuePair<String, String>[] GetSnapshot()
        {
            // The synchronization method runs first so it can refresh values. The returned array
            // is a separate copy, so later changes to the store do not affect it.
            if (SynchronizationMethod != null)
                SynchronizationMethod();

            List<KeyValuePair<String, String>> snapshot = new List<KeyValuePair<string, string>>();

            foreach(KeyValuePair<String, String> pair in _values)
            {
                snapshot.Add(new KeyValuePair<String, String>(pair.Key, pair.Value));
            }

            return snapshot.ToArray();
        }
    }
}
