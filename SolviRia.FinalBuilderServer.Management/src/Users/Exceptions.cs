/*
 * Provides an abstract base for user-related management exceptions that carries the affected
 * username, and a subclass for a username that is not available. The username is stored in the
 * serialization data under "User" by GetObjectData and read back under the same name by the
 * protected serialization constructors, so the two keys must match.
 */
using System;
using System.Security.Permissions;
using System.Runtime.Serialization;
using SmartAssembly.Attributes;

namespace SolviRia.FinalBuilderServer.Management.Users
{
    [Serializable]
    [DoNotObfuscateType]
    internal abstract class UserException : ManagementException
    {
        private string _user;

        /// <summary>
        /// User and Username both return the same stored name.
        /// </summary>
        public string User
        {
            get { return this._user; }
        }

        public string Username
        {
            get { return this._user; }
        }

        [SecurityPermission(SecurityAction.Demand, SerializationFormatter = true)]
        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            if (info == null)
            {
                throw new ArgumentNullException("info");
            }

            base.GetObjectData(info, context);
            // Added after the base data; the serialization constructor reads this exact key back.
            info.AddValue("User", this._user);
        }

        protected UserException(string message, string username)
            : base(message)
        {
            this._user = username;
        }

        protected UserException(string message, string username, Exception inner)
            : base(message, inner)
        {
            this._user = username;
        }

        protected UserException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
            if (info == null)
            {
                throw new ArgumentNullException("info");
            }

            this._user = info.GetString("User");
        }
    }


    [Serializable]
    [DoNotObfuscateType]
    internal class UsernameNotAvailableException : UserException
    {
        public UsernameNotAvailableException(string username)
            : base("Username not available: " + username, username)
        {
        }

        public UsernameNotAvailableException(string message, string username)
            : base(message, username)
        {
        }

        /// <summary>
        /// This overload passes a null username to the base.
        /// </summary>
        public UsernameNotAvailableException(string message, Exception inner)
            : base(message, null, inner)
        {
        }

        protected UsernameNotAvailableException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }
    }
}
