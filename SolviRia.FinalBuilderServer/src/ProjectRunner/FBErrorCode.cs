/*
 * The values run without gaps from OK = 0 to EMPTYMAINACTIONLIST = 23. An exit code cast to this
 * type names a member only inside that range; any other number stays unnamed.
 */
namespace SolviRia.FinalBuilderServer.ProjectRunner
{
	/// <summary>
	/// The various return codes from the FinalBuilder console.
	/// </summary>
	internal enum FBErrorCode
	{
		OK = 0,
		BUILDFAILED = 1,
		INVALIDARGS = 2,
		FILENOTFOUND = 3,
		EXPECTEDLOGFILE = 4,
		LOGFILEPROBLEM = 5,
		INVALIDPROJECT = 6,
		PROJTHREADEXCEPTION = 7,
		RUNABORTED = 8,
		PROJECTLOADERROR = 9,
		INITERROR = 10,
		VALIDATIONERROR = 11,
		PACKAGEERROR = 12,
		REQUIREDPACKAGENOTLOADED = 13,
		ERRORSETTINGVARIABLE = 14,
		UNHANDLEDEXCEPTION = 15,
		PARAMFILEMISSING = 16,
		PARAMFILEERROR = 17,
		WRONGEDITION = 18,
		WRONGEDITIONFORSERVER = 19,
		LICENSEVIOLATION = 20,
		PROJECTINFOREADONLY = 21,
		TRIALEXPIRED = 22,
		EMPTYMAINACTIONLIST = 23
	}
}
