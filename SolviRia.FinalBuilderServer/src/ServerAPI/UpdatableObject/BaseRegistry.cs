using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace SolviRia.FinalBuilderServer.ServerAPI.UpdatableObject
{
    /// <summary>
    /// The concrete T types found in the plugin assemblies, keyed by display name. Built once on
    /// the server and sent by value to clients, so it carries the server's list.
    /// </summary>
    [Serializable]
    public class BaseRegistry<T> where T : BaseUpdateable
    {
        private readonly SortedDictionary<string, Type> _classes = new SortedDictionary<string, Type>(StringComparer.OrdinalIgnoreCase);

        public BaseRegistry()
        {
            foreach (Assembly assembly in PluginAssemblies.Assemblies)
            {
                foreach (Type type in assembly.GetTypes())
                {
                    // Types marked untrusted are offered only when the configuration allows them.
                    if (!type.IsAbstract && type.IsSubclassOf(typeof(T))
                        && (ApplicationConfiguration.AllowUntrustedPlugins || !type.IsDefined(typeof(UntrustedPluginAttribute), false)))
                    {
                        _classes[DisplayNameAttribute.GetDisplayName(type)] = type;
                    }
                }
            }
        }

        public Type[] GetAvailableClasses()
        {
            return _classes.Values.ToArray();
        }

        public string[] GetAvailableNames()
        {
            return _classes.Keys.ToArray();
        }

        /// <summary>
        /// Returns null for an unknown name.
        /// </summary>
        public Type GetClass(string name)
        {
            Type type;
            _classes.TryGetValue(name, out type);
            return type;
        }

        public T CreateNew(string name)
        {
            Type type = GetClass(name);
            if (type == null)
            {
                throw new UpdateException(string.Format("'{0}' is not an available type.", name));
            }
            return (T)Activator.CreateInstance(type);
        }

        /// <summary>
        /// The editor control path from the type's ControlPath attribute; empty for an unknown name.
        /// </summary>
        public string GetControlPath(string name)
        {
            Type type = GetClass(name);
            return type == null ? string.Empty : ControlPathAttribute.GetControlPath(type);
        }
    }
}
