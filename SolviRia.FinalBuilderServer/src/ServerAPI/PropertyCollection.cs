using System;
using System.Collections.Generic;

namespace SolviRia.FinalBuilderServer.ServerAPI
{
    [Serializable]
    public class PropertyCollection : List<Property>
    {
        /// <summary>
        /// The first property with the name, or null.
        /// </summary>
        public Property this[string name]
        {
            get { return Find(delegate(Property property) { return property.Name == name; }); }
        }
    }
}
