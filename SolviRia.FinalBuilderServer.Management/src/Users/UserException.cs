using System;
using System.Runtime.Serialization;

namespace SolviRia.FinalBuilderServer.Management.Users
{
    /// <summary>
    /// Provides a base class for user related exceptions.
    /// </summary>
    [Serializable()]
    internal class UserException : Exception
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="UserException"/> class.
        /// </summary>
        public UserException()
            : base()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="UserException"/> class with a specified error message.
        /// </summary>
        /// <param name="message">The message that describes the error.</param>
        public UserException(string message)
            : base(message)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="UserException"/> class.
        /// </summary>
        /// <param name="message">The message.</param>
        /// <param name="username">The username.</param>
        public UserException(string message, string username)
            :
            base(message)
        {
            // Records which username the error concerns. Constructors without a username leave it
            // null.
            this._Username = username;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="UserException"/> class with a specified error message and a reference to the inner exception that is the cause of this exception.
        /// </summary>
        /// <param name="message">The error message that explains the reason for the exception.</param>
        /// <param name="inner">The exception that is the cause of the current exception. If the innerException parameter is not a null reference, the current exception is raised in a catch block that handles the inner exception.</param>
        public UserException(string message, Exception inner)
            : base(message, inner)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="UserException"/> class.
        /// </summary>
        /// <param name="message">The message.</param>
        /// <param name="username">The username.</param>
        /// <param name="inner">The inner.</param>
        public UserException(string message, string username, Exception inner)
            : base(message, inner)
        {
            // Keeps both the username and the causing exception.
            this._Username = username;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="UserException"/> class.
        /// </summary>
        /// <param name="info">The <see cref="T:System.Runtime.Serialization.SerializationInfo"></see> that holds the serialized object data about the exception being thrown.</param>
        /// <param name="context">The <see cref="T:System.Runtime.Serialization.StreamingContext"></see> that contains contextual information about the source or destination.</param>
        protected UserException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }

        /// <summary>
        /// This field is not restored by the serialization constructor, so it is null after
        /// deserialization.
        /// </summary>
        private string _Username;
        /// <summary>
        /// Gets the username that caused the exception.
        /// </summary>
        public string Username
        {
            get { return _Username; }
        }
    }
}
