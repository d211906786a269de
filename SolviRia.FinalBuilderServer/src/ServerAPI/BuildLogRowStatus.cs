/*
 * Build log row states from 0 to 9; CompletedSkipped is 9, after SwitchingList rather than beside
 * Completed.
 */
namespace SolviRia.FinalBuilderServer.ServerAPI
{
	public enum BuildLogRowStatus
	{
		Ready = 0,
		Break = 1,
		CheckCondition = 2,
		Running = 3,
		Skipped = 4,
		Completed = 5,
		Error = 6,
		ErrorIgnored = 7,
		SwitchingList = 8,
		CompletedSkipped = 9
	}
}
