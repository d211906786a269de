/*
 * Exception thrown by ScriptHost when a script cannot run: the engine is unavailable, fails to
 * load, or throws during execution. In the last case the original error is kept as the inner
 * exception.
 */
using System;
using System.Runtime.Serialization;

namespace SolviRia.FinalBuilderServer.Scripting
{
    [Serializable]
    public class ScriptExecutionException : Exception
    {
        public ScriptExecutionException()
        {
        }

        public ScriptExecutionException(string message)
            : base(message)
        {
        }

        public ScriptExecutionException(string message, Exception inner)
            : base(message, inner)
        {
        }

        protected ScriptExecutionException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }
    }
}
