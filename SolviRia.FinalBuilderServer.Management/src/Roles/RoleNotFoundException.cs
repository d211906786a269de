/*
 * RoleException for a name with no matching role; the RoleForServers.RoleName setter throws it
 * when the RoleProvider returns null.
 */
using System;
using System.Runtime.Serialization;
using SmartAssembly.Attributes;

namespace SolviRia.FinalBuilderServer.Management.Roles
{
    [Serializable]
    [DoNotObfuscateType]
    internal class RoleNotFoundException : RoleException
    {
        public RoleNotFoundException(string name)
            : base("Role not found: " + name, name)
        {
        }

        public RoleNotFoundException(string message, string name)
            : base(message, name)
        {
        }

        /// <summary>
        /// This overload leaves Name null; only the other two public constructors record a name.
        /// </summary>
        public RoleNotFoundException(string message, Exception inner)
            : base(message, null, inner)
        {
        }

        protected RoleNotFoundException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }
    }
}
