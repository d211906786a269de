/*
 * Attribute placed on web methods to attach EncryptionExtension and configure it. It sets the
 * encrypt and decrypt modes and which part of the envelope is transformed. Target defaults to Body
 * and Priority to 2; both mode fields start at their enums' default values.
 */
using System;
using System.Web.Services.Protocols;

namespace SoapExtensions
{
    [AttributeUsage(AttributeTargets.Method)]
    public class EncryptionExtensionAttribute : SoapExtensionAttribute
    {
        private int priority = 2;
        private EncryptMode encryptionMode;
        private Target target = Target.Body;
        private DecryptMode decryptionMode;
 
        public override int Priority
        {
            get { return priority; }
            set { priority = value; }
        }

        public override System.Type ExtensionType
        {
            get { return typeof(EncryptionExtension); }
        }

        public EncryptMode Encrypt
        {
            set { encryptionMode = value; }
            get { return encryptionMode; }
        }

        public DecryptMode Decrypt
        {
            set { decryptionMode = value; }
            get { return decryptionMode; }
        }

        public Target Target
        {
            set { target = value; }
            get { return target; }
        }
    }
}
