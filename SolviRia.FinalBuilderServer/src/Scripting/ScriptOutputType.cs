/*
 * Kinds of script output, numbered 0 to 5 but not ordered by severity: Error 2 comes before
 * Warning 3.
 */
namespace SolviRia.FinalBuilderServer.Scripting
{
	public enum ScriptOutputType
	{
		Information = 0,
		Debug = 1,
		Error = 2,
		Warning = 3,
		Verbose = 4,
		Progress = 5
	}
}
