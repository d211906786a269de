/*
 * Checks a license against an RSA public key in XML form. Validate throws LicenseInvalidException
 * carrying the message from IsValid, and IsSignatureValid runs the signature check alone.
 */
using System;
using SmartAssembly.Attributes;

namespace SolviRia.FinalBuilderServer.Management.Licensing
{
	[DoNotObfuscateType]
	internal static class LicenseValidator
	{
		internal static void Validate(License license, string publicKey)
		{
			string validationMessage;
			
			if (!IsValid(license, publicKey, out validationMessage)) {
				throw new LicenseInvalidException(validationMessage);
			}
		}
		
		internal static Guid Version
		{
			get
			{
				return _Version;
			}
		}

		internal static bool IsValid(License license, string publicKey, out string validationMessage)
		{
			// The signature is checked before expiry, so tampered data reports the signature
			// message even when the license has also expired.
			validationMessage = string.Empty;
			
			// The signature must be present and it must be valid
			if (license.Signature == null || !EncryptionHelper.VerifyRSASignature(license.Signature, license.GetSignatureData(), publicKey)) {
				validationMessage = "The specified license is no longer valid as either the license data has been changed or the license is not valid for this version.";
				return false;
			}
			
			// Ensure the license does not have an expiry date prior to the current date
			if (license.IsExpired(DateTime.Now)) {
				validationMessage = "The specified time-limited license is no longer valid as it has expired.";
				return false;
			}
			
			return true;

		}

        /// <summary>
        /// Same signature test as IsValid, but without the expiry check.
        /// </summary>
        internal static bool IsSignatureValid(License license, string publicKey)
        {
            // The license must be signed
            if (license.Signature == null)
            {
                return false;
            }
            return EncryptionHelper.VerifyRSASignature(license.Signature, license.GetSignatureData(), publicKey);
        }

		private static readonly Guid _Version = new Guid("{15F90DE1-0727-4210-9664-D0874C10E7DE}");
	}
}
