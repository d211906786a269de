/*
 * RoleException for a role name that cannot be used; the name is kept both in Name and in the
 * default message.
 */
using System;
using System.Runtime.Serialization;
using SmartAssembly.Attributes;

namespace SolviRia.FinalBuilderServer.Management.Roles
{
    [Serializable]
    [DoNotObfuscateType]
    internal class RoleNameNotAvailableException : RoleException
    {
        public RoleNameNotAvailableException(string name)
            : base("Role name not available: " + name, name)
        {
        }

        public RoleNameNotAvailableException(string message, string name)
            : base(message, name)
        {
        }

        /// <summary>
        /// This overload passes a null role name, so Name is null.
        /// </summary>
        public RoleNameNotAvailableException(string message, Exception inner)
            : base(message, null, inner)
        {
        }

        protected RoleNameNotAvailableException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }
    }
}
