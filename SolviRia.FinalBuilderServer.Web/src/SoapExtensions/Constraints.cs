/*
 * Holds string constants for the SOAP prefix, the envelope XPath expression and the envelope
 * namespace URI.
 */
using System;

namespace SoapExtensions
{
	public static class Constraints
	{
		public const String SOAP_STR  = "soap";
		public const String SOAP_ENVELOPE_STR  = "//soap:Envelope";
		public const String SOAP_NAMESPACE_URI  = "http://schemas.xmlsoap.org/soap/envelope/";
	}
}
