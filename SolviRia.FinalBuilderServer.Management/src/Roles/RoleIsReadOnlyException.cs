/*
 * Signals an attempt to change a role that cannot be modified. It derives directly from
 * ManagementException, so unlike RoleException it carries no Name; the role appears only in the
 * formatted message.
 */
using System;
using System.Runtime.Serialization;
using SmartAssembly.Attributes;

namespace SolviRia.FinalBuilderServer.Management.Roles
{
    [Serializable]
    [DoNotObfuscateType]
    internal class RoleIsReadOnlyException : ManagementException
    {
        public RoleIsReadOnlyException(string rolename)
            : base(string.Format("Role {0} is not modifiable", rolename))
        {
        }

        public RoleIsReadOnlyException(string message, Exception inner)
            : base(message, inner)
        {
        }

        protected RoleIsReadOnlyException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }
    }
}
