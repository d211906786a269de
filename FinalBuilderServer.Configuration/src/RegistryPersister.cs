/*
 * Maps public properties marked with RegistryValueAttribute onto values of one caller-supplied
 * key, each value named after its property. Read, Write and DeleteAll select the same properties,
 * so the values Write creates are the ones Read and DeleteAll later find. Write and DeleteAll need
 * the key opened writable.
 */
using System;
using System.Reflection;
using Microsoft.Win32;

namespace FinalBuilderServer.Configuration
{
    /// <summary>
    /// Reads and writes the [RegistryValue] properties of an object as values of one key: ints as
    /// DWORDs, enums by name, anything else as text. A null property removes its value.
    /// </summary>
    public class RegistryPersister
    {
        private RegistryKey _key;

        public RegistryPersister(RegistryKey key)
        {
            _key = key;
        }

        public void Read(object target)
        {
            foreach (PropertyInfo property in GetProperties(target))
            {
                // A value missing from the key leaves the property as it was. For example, an int
                // written as DWORD 8080 reads back as 8080, and an enum stored as its member name
                // goes back through Enum.Parse. A bool stored as "True" becomes true through
                // Convert.ChangeType.
                object value = _key.GetValue(property.Name, null);
                if (value == null)
                    continue;
                if (property.PropertyType.IsEnum)
                    property.SetValue(target, Enum.Parse(property.PropertyType, value.ToString()), null);
                else
                    property.SetValue(target, Convert.ChangeType(value, property.PropertyType), null);
            }
        }

        public void Write(object target)
        {
            foreach (PropertyInfo property in GetProperties(target))
            {
                object value = property.GetValue(target, null);
                if (value == null)
                    _key.DeleteValue(property.Name, false);
                else if (value is int)
                    _key.SetValue(property.Name, value, RegistryValueKind.DWord);
                else
                    _key.SetValue(property.Name, value.ToString());
            }
        }

        public void DeleteAll(object target)
        {
            foreach (PropertyInfo property in GetProperties(target))
                _key.DeleteValue(property.Name, false);
        }

        private static PropertyInfo[] GetProperties(object target)
        {
            return Array.FindAll(target.GetType().GetProperties(), delegate(PropertyInfo property) { return Attribute.IsDefined(property, typeof(RegistryValueAttribute)); });
        }
    }
}
