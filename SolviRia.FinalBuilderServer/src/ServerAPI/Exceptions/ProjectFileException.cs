using System;
using System.Runtime.Serialization;
using SmartAssembly.Attributes;

namespace SolviRia.FinalBuilderServer.ServerAPI.Exceptions
{
    /// <summary>
    /// Exception Throwing if a ProjectDef has an invalid file associated with it.
    /// </summary>
    [DoNotObfuscateType]
	[Serializable]
	public class ProjectFileException : Exception
    {
        /// <summary>
        /// Construct an instance with the specified message
        /// </summary>
        /// <param name="message">The exception message</param>
        public ProjectFileException(string message)
            : base(message)
        {
        }


        /// <summary>
        /// Construct an instance with the specified message and inner exception
        /// </summary>
        /// <param name="message">The exception message</param>
        /// <param name="inner">The inner exception</param>
        public ProjectFileException(string message, Exception inner)
            : base(message, inner)
        {
        }

        /// <summary>
        /// Required to automatically serialise exception.
        /// </summary>
        protected ProjectFileException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }

    }
}
