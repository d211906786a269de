/*
 * Defines the licence errors of the management library. They all derive from LicenseException, and
 * through it from ManagementException, so one catch can take any of them. Each type is
 * serializable and has the protected (SerializationInfo, StreamingContext) constructor that
 * runtime serialization calls to rebuild it.
 */
using System;
using System.Runtime.Serialization;
using SmartAssembly.Attributes;

namespace SolviRia.FinalBuilderServer.Management.Licensing
{
    [Serializable]
    [DoNotObfuscateType]
    public class LicenseException : ManagementException
    {
        public LicenseException(string message)
            : base(message)
        { }

        protected LicenseException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        { }
    }

    [Serializable]
    [DoNotObfuscateType]
    public class LicenseInvalidException : LicenseException
    {
        public LicenseInvalidException(string message)
            : base(message)
        { }

        protected LicenseInvalidException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        { }
    }

    [Serializable]
    [DoNotObfuscateType]
    public class LicenseNotFoundException : LicenseException
    {
        /// <summary>
        /// The message shows the id through its ToString, which is the id with surrounding
        /// whitespace trimmed.
        /// </summary>
        public LicenseNotFoundException(LicenseIdentifier licenseId)
            : base(string.Format("The license with Id '{0}' could not be found.", licenseId))
        { }

        public LicenseNotFoundException(string message)
            : base(message)
        { }

        protected LicenseNotFoundException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        { }
    }
}
