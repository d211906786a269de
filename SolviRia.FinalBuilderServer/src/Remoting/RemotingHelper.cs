/*
 * Creates client proxies for remoting types registered through configuration. ConfigureRemoting
 * must run first, because the registered types are read into a cache once and that cache is never
 * rebuilt. A type missing from it makes CreateProxy throw RemotingException.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Remoting;

namespace SolviRia.FinalBuilderServer.Remoting
{

    public static class RemotingHelper
    {


        static readonly object _lockObject = new object();

        static Dictionary<Type, System.Runtime.Remoting.WellKnownClientTypeEntry> _typeCache;

        public static T CreateProxy<T>()
        {
            // Double-checked locking builds the cache only once. The dictionary is filled in a
            // local and published only when complete, so no thread sees a partial cache.
            if (_typeCache == null)
            {
                lock (_lockObject)
                {
                    if (_typeCache == null)
                    {
                        
                        var tempTypeCache = new Dictionary<Type, System.Runtime.Remoting.WellKnownClientTypeEntry>();
                        foreach (System.Runtime.Remoting.WellKnownClientTypeEntry registeredType in System.Runtime.Remoting.RemotingConfiguration.GetRegisteredWellKnownClientTypes())
                        {
                           // Dictionary.Add throws if two registrations share an ObjectType.
                           tempTypeCache.Add(registeredType.ObjectType, registeredType);
                        }
                        _typeCache = tempTypeCache;
                    }

                }
            }
            if (!_typeCache.ContainsKey(typeof(T)))
            {
                throw new RemotingException("Type was not found in the type cache");
            }

            var wkct = _typeCache[typeof(T)];            
            // Activator.GetObject makes a proxy for the configured URL without contacting the
            // server, so connection errors appear on the first call.
            return (T)Activator.GetObject(wkct.ObjectType, wkct.ObjectUrl);            
        }

        public static void ConfigureRemoting(string path)
        {
            RemotingConfiguration.Configure(path, false);
        }
    }
}
