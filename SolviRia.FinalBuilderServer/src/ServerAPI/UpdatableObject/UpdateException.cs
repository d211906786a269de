using System;
using System.Runtime.Serialization;
using SmartAssembly.Attributes;

namespace SolviRia.FinalBuilderServer.ServerAPI.UpdatableObject
{
    /// <summary>
    /// Thrown when an update fails. It adds no fields of its own, so the base constructors carry
    /// all of its state, serialized or not.
    /// </summary>
    [Serializable]
    [DoNotObfuscateType]
    public class UpdateException : Exception
    {
        public UpdateException(string message): base(message)
        {
        }

        public UpdateException(string message, Exception innerException)
            : base(message, innerException)
        {
        }

        // THis constructor is required for serialization so we need to 
        //  implement it to properly support that.

        protected UpdateException(SerializationInfo info, StreamingContext context) :
            base(info, context)
        {
        }
    }
}
