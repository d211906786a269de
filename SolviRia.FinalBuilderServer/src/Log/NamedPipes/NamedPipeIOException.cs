/*
 * Named-pipe form of InterProcessIOException; its error-code constructor records the code and
 * marks the server unavailable for one specific code.
 */
using System;
using System.Runtime.Serialization;
using System.Security.Permissions;
using SmartAssembly.Attributes;

namespace SolviRia.FinalBuilderServer.Log.NamedPipes
{
    [Serializable]
    [DoNotObfuscateType()]
    public class NamedPipeIOException : InterProcessIOException
    {
        public NamedPipeIOException(string text) : base(text)
        {
        }

        public NamedPipeIOException(string text, uint errorCode) : base(text)
        {
            _ErrorCode = errorCode;
            // Only code 2 clears IsServerAvailable; any other code leaves the default of true.
            if (errorCode == 2)
                _IsServerAvailable = false;
        }

        protected NamedPipeIOException(SerializationInfo info, StreamingContext context) :
            base(info, context)
        {
        }
    }
}
