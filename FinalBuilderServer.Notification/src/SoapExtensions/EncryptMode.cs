/*
 * Message direction to encrypt, if any: none, response or request.
 */
namespace SoapExtensions {
    public enum EncryptMode {
        None,
        Response,
        Request
    }
}
