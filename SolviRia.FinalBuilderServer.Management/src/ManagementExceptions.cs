/*
 * Defines the serializable exception hierarchy used by management operations. ManagementException
 * is the base, and UserNotAuthenticatedException sits under it with its subclasses for inactive
 * and unlicensed users, so catching a broader type also covers the narrower cases. Each type has a
 * protected serialization constructor so it can be serialized and rebuilt.
 */
using System;
using System.Runtime.Serialization;
using System.ServiceModel.Channels;
using SmartAssembly.Attributes;

namespace SolviRia.FinalBuilderServer.Management
{
    [Serializable]
    [DoNotObfuscateType]
    public class ManagementException : Exception
    {
        public ManagementException(string message)
            : base(message)
        { }

        public ManagementException(string message, Exception inner)
            : base(message, inner)
        { }

        protected ManagementException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        { }
    }
}

namespace SolviRia.FinalBuilderServer.Management.Authentication
{
    [Serializable]
    [DoNotObfuscateType]
    public class UserNotAuthenticatedException : ManagementException
    {
        /// <summary>
        /// This default message is also used by the parameterless constructors of both subclasses,
        /// which chain here implicitly.
        /// </summary>
        public UserNotAuthenticatedException()
            : base("Not authenticated")
        { }

        public UserNotAuthenticatedException(string message)
            : base(message)
        { }

        public UserNotAuthenticatedException(string message, Exception inner)
            : base(message, inner)
        { }

        protected UserNotAuthenticatedException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        { }
    }

    [Serializable]
    [DoNotObfuscateType]
    class UserInactiveException : UserNotAuthenticatedException
    {
        /// <summary>
        /// Thrown by AuthenticationManager.Authenticate when the user provider reports the user
        /// inactive, before any password check.
        /// </summary>
        public UserInactiveException()
        {
        }

        public UserInactiveException(string message)
            : base(message)
        {
        }

        public UserInactiveException(string message, Exception inner)
            : base(message, inner)
        {
        }

        protected UserInactiveException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }
    }

    [Serializable]
    [DoNotObfuscateType]
    class UserUnlicensedException : UserNotAuthenticatedException
    {
        public UserUnlicensedException()
        {
        }

        public UserUnlicensedException(string message)
            : base(message)
        {
        }

        public UserUnlicensedException(string message, Exception inner)
            : base(message, inner)
        {
        }

        protected UserUnlicensedException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }
    }
}
