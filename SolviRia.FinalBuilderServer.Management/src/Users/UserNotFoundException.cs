using System;
using System.Runtime.Serialization;
using SmartAssembly.Attributes;

namespace SolviRia.FinalBuilderServer.Management.Users
{
    /// <summary>
    /// The exception that is thrown when a 
    /// user could not be found with a given username.
    /// </summary>
    [Serializable()]
    [DoNotObfuscateType()]
    internal class UserNotFoundException : UserException
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="UserNotFoundException"/> class.
        /// </summary>
        /// <param name="user">The user who could not be located.</param>
        public UserNotFoundException(string user)
            : base("User not found : " + user, user)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="UserNotFoundException"/> class.
        /// </summary>
        /// <param name="message">A <see cref="T:System.String"></see> that describes the exception.</param>
        /// <param name="user">The user who could not be located.</param>
        public UserNotFoundException(string message, string user)
            : base(message, user)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="UserNotFoundException"/> class.
        /// </summary>
        /// <param name="message">A <see cref="T:System.String"></see> that describes the exception.</param>
        /// <param name="inner">The exception that is the cause of the current exception, or a null reference (Nothing in Visual Basic) if no inner exception is specified.</param>
        public UserNotFoundException(string message, Exception inner)
            : base(message, null, inner)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="UserNotFoundException"/> class.
        /// </summary>
        /// <param name="info">The <see cref="T:System.Runtime.Serialization.SerializationInfo"></see> that holds the serialized object data about the exception being thrown.</param>
        /// <param name="context">The <see cref="T:System.Runtime.Serialization.StreamingContext"></see> that contains contextual information about the source or destination.</param>
        protected UserNotFoundException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }
    }
}
