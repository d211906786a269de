/*
 * Part of a SOAP message to act on: envelope, body or method.
 */
namespace SoapExtensions {
    public enum Target {
        Envelope,
        Body,
        Method
    }
}
