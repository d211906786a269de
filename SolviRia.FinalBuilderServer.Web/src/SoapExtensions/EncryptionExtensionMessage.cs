/*
 * Holds fixed error-message texts for an invalid SOAP message stage and for failed encryption or
 * decryption.
 */
using System;

namespace SoapExtensions
{
	public static class EncryptionExtensionMessage
	{
		public const String INVALID_STAGE =@"Invalid soap message stage";
		public const String CANNOT_ENCRYPT =@"Cannot encrypt soap message";
		public const String CANNOT_DECRYPT =@"Cannot decrypt soap message";
	}
}
