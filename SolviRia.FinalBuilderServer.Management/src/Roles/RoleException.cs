/*
 * Base class for role errors that carry the affected role name. The name survives serialization
 * because GetObjectData writes it under "name" and the serialization constructor reads it back.
 */
using System;
using System.Runtime.Serialization;
using SmartAssembly.Attributes;

namespace SolviRia.FinalBuilderServer.Management.Roles
{
    [Serializable]
    [DoNotObfuscateType]
    internal abstract class RoleException : ManagementException
    {
        private string _name;

        public string Name
        {
            get { return _name; }
        }

        [System.Security.Permissions.SecurityPermission(
            System.Security.Permissions.SecurityAction.Demand, SerializationFormatter = true)]
        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            if (info == null)
                throw new ArgumentNullException("info");
            base.GetObjectData(info, context);
            // The name is added after the base exception data, under the same key the
            // serialization constructor reads.
            info.AddValue("name", _name);
        }

        protected RoleException(string message, string name)
            : base(message)
        {
            _name = name;
        }

        protected RoleException(string message, string name, Exception inner)
            : base(message, inner)
        {
            _name = name;
        }

        protected RoleException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
            // A null info is tolerated here, and the name then stays null.
            if (info != null)
                _name = info.GetString("name");
        }
    }
}
