/*
 * Lists the SOAP message parts that can be chosen: the envelope, the body or the method.
 */
namespace SoapExtensions
{
	public enum Target
	{
		Envelope,
		Body,
		Method,
	}
}
