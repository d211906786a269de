/*
 * Public serializable exception that XmlUserProvider throws when a password is set on a user that
 * is not a StandardUser, or a domain on one that is not an ActiveDirectoryUser.
 */
using System;
using System.Runtime.Serialization;
using SmartAssembly.Attributes;

namespace SolviRia.FinalBuilderServer.Management.Users
{
    [Serializable()]
    [DoNotObfuscateType()]
    public class UserTypeInvalidException : Exception
    {
        public UserTypeInvalidException()
            : base()
        {
        }

        public UserTypeInvalidException(string message)
            : base(message)
        {
        }

        public UserTypeInvalidException(string message, Exception inner)
            : base(message, inner)
        {
        }

        /// <summary>
        /// Lets the serializer rebuild the exception.
        /// </summary>
        protected UserTypeInvalidException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }
    }
}
