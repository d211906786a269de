using System;
using System.Runtime.Serialization;
using SmartAssembly.Attributes;

namespace SolviRia.FinalBuilderServer.Management.Profiles
{
    /// <summary>
    /// The exception that is thrown when a 
    /// user profile could not be found.
    /// </summary>
    [Serializable()]
    [DoNotObfuscateType()]
    internal class UserProfileNotFoundException : Users.UserException
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="UserProfileNotFoundException"/> class.
        /// </summary>
        /// <param name="user">The user profile that could not be located.</param>
        public UserProfileNotFoundException(string user)
            : base("User profile not found: " + user, user)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="UserProfileNotFoundException"/> class.
        /// </summary>
        /// <param name="user">The user profile that could not be located.</param>
        /// <param name="message">A <see cref="T:System.String"></see> that describes the exception.</param>
        public UserProfileNotFoundException(string user, string message)
            : base(message, user)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="UserProfileNotFoundException"/> class.
        /// </summary>
        /// <param name="message">A <see cref="T:System.String"></see> that describes the exception.</param>
        /// <param name="inner">The exception that is the cause of the current exception, or a null reference (Nothing in Visual Basic) if no inner exception is specified.</param>
        public UserProfileNotFoundException(string message, Exception inner)
            : base(message, null, inner)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="UserProfileNotFoundException"/> class.
        /// </summary>
        /// <param name="info">The <see cref="T:System.Runtime.Serialization.SerializationInfo"></see> that holds the serialized object data about the exception being thrown.</param>
        /// <param name="context">The <see cref="T:System.Runtime.Serialization.StreamingContext"></see> that contains contextual information about the source or destination.</param>
        protected UserProfileNotFoundException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }
    }
}
