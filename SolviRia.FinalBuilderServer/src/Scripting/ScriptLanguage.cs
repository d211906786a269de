/*
 * Supported script languages: Python is 0 and Powershell is 1.
 */
namespace SolviRia.FinalBuilderServer.Scripting
{
	public enum ScriptLanguage
	{
		Python = 0,
		Powershell = 1
	}
}
