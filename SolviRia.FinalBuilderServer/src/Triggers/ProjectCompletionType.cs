/*
 * Completion outcomes: Any 0, Success 1, Failure 2.
 */
namespace SolviRia.FinalBuilderServer.Triggers
{
	public enum ProjectCompletionType
	{
		Any = 0,
		Success = 1,
		Failure = 2
	}
}
