/*
 * Exception for inter-process I/O failures that also carries a numeric error code and whether the
 * server was reachable. The backing fields are protected so derived exceptions can set them in
 * their constructors.
 */
using System;
using System.Runtime.Serialization;
using System.Security.Permissions;
using SmartAssembly.Attributes;
using SolviRia.FinalBuilderServer.Log.NamedPipes;

namespace SolviRia.FinalBuilderServer.Log.NamedPipes
{
	[Serializable]
    [DoNotObfuscateType()]
	public class InterProcessIOException : Exception
	{
        protected uint _ErrorCode;
		/// <summary>
		/// Defaults to true, so the server counts as available unless a derived type or caller
		/// clears it.
		/// </summary>
		protected bool _IsServerAvailable = true;

		public InterProcessIOException(string text) : base(text)
		{
		}

        protected InterProcessIOException(SerializationInfo info, StreamingContext context) :
            base(info, context)
        {
        }

        public bool IsServerAvailable
        {
            get
            {
                return _IsServerAvailable;
            }
            set
            {
                _IsServerAvailable = value;
            }
        }

        public uint ErrorCode
        {
            get
            {
                return _ErrorCode;
            }
            set
            {
                _ErrorCode = value;
            }
        }
    }
}
