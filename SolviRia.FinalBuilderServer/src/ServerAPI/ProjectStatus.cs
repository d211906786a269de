/*
 * Project states stored as int from 0 to 9; NeverRun is 0, so it is the default value.
 */
namespace SolviRia.FinalBuilderServer.ServerAPI
{
	public enum ProjectStatus : int
	{
		NeverRun			= 0,
		Running				= 1,
		Failure				= 2,
		Success				= 3,
		ConfigurationError	= 4,
		Stopping			= 5,
		Terminating			= 6,
		Terminated			= 7,
		Suspended			= 8,
		TimedOut			= 9
	}
}
