/*
 * Stored as int with Trigger 0 and User 1, the reverse of ProjectStartMode, where Manual is 0.
 */
namespace SolviRia.FinalBuilderServer.ProjectRunner
{
	public enum StartedByType : int
	{
		Trigger	= 0,
		User	= 1
	}
}
