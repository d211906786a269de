/*
 * Chooses whether encryption applies to nothing, the response or the request.
 */
namespace SoapExtensions
{
	public enum EncryptMode
	{
		None,
		Response,
		Request,
	}
}
