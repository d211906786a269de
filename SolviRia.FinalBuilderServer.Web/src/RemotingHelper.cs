using System;
using System.Collections;
using System.Runtime.Remoting;
using SolviRia.FinalBuilderServer.Remoting;

namespace SolviRia.FinalBuilderServer.Web
{
    public class RemotingHelper
    {
        //the Hashtable will hold our well-knows types for performing object lookup
        static IDictionary _wellKnownTypes;

        //this method will take a well-know type during runtime and return the proxy to it
        public static object CreateProxy(Type type)
        {
            //check to see if our types were initialized, if not - execute our initialization method
            if (_wellKnownTypes == null)
                InitTypeCache();

            //check to see if the specified type was initialized or configured properly.  If not
            //assume that the developer forgot to set it up in the config file or
            //passed in the wrong type

            WellKnownClientTypeEntry entry;

            entry = (WellKnownClientTypeEntry)_wellKnownTypes[type];

            if (entry == null)
                throw new RemotingException("Type not found!");

            // GetObject only builds a proxy. The server is first contacted on a method call, which
            // is where connection errors surface.
            return Activator.GetObject(entry.ObjectType, entry.ObjectUrl);
        }

        /// <summary>
        /// Client types must be registered before the first call, because later registrations are
        /// never picked up.
        /// </summary>
        public static void InitTypeCache()
        {
            Hashtable types = new Hashtable();

            foreach (WellKnownClientTypeEntry entry in RemotingConfiguration.GetRegisteredWellKnownClientTypes())
                types.Add(entry.ObjectType, entry);
            _wellKnownTypes = types;
        }
    }
}
