/*
 * Chooses whether decryption applies to nothing, the response or the request.
 */
namespace SoapExtensions
{
	public enum DecryptMode
	{
		None,
		Response,
		Request,
	}
}
