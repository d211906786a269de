/*
 * Message direction to decrypt, if any: none, response or request.
 */
namespace SoapExtensions {
    public enum DecryptMode {
        None,
        Response,
        Request
    }
}
