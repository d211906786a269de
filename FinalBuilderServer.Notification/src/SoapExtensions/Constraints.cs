/*
 * SOAP prefix, an envelope XPath using that prefix, and the SOAP 1.1 envelope namespace.
 */
namespace SoapExtensions {
    public static class Constraints {
        public const string SOAP_STR = "soap";
        public const string SOAP_ENVELOPE_STR = "//soap:Envelope";
        public const string SOAP_NAMESPACE_URI = "http://schemas.xmlsoap.org/soap/envelope/";
    }
}
