using System;
using System.Runtime.Serialization;
using SmartAssembly.Attributes;

namespace SolviRia.FinalBuilderServer.ProjectRunner.BuildEngine
{
    /// <summary>
    /// Represents an exception that occurs in the build engine layer of FinalBuilder Server.
    /// </summary>
    [Serializable]
    [DoNotObfuscateType]
    public class BuildEngineException : Exception
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="BuildEngineException" /> class.
        /// </summary>
        public BuildEngineException()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="BuildEngineException" /> class.
        /// </summary>
        /// <param name="message">A message that describes the error.</param>
        public BuildEngineException(string message) : base(message)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="BuildEngineException" /> class.
        /// </summary>
        /// <param name="message">A message that describes the error.</param>
        /// <param name="inner">The inner exception.</param>
        public BuildEngineException(string message, Exception inner)
            : base(message, inner)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="BuildEngineException" /> class.
        /// </summary>
        /// <param name="info">The serialization information.</param>
        /// <param name="context">The streaming context.</param>
        protected BuildEngineException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }
    }
}
