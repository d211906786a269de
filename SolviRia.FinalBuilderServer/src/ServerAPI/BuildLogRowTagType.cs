/*
 * Tag levels for build log rows, from Information 0 to Debug 4.
 */
namespace SolviRia.FinalBuilderServer.ServerAPI
{
	public enum BuildLogRowTagType
	{
		Information = 0,
		Success = 1,
		Warning = 2,
		Error = 3,
		Debug = 4
	}
}
