/*
 * Fixed error texts for an invalid message stage or for failed encryption or decryption.
 */
namespace SoapExtensions {
    public static class EncryptionExtensionMessage {
        public const string INVALID_STAGE = "Invalid soap message stage";
        public const string CANNOT_ENCRYPT = "Cannot encrypt soap message";
        public const string CANNOT_DECRYPT = "Cannot decrypt soap message";
    }
}
