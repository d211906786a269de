/*
 * Interval units stored as int, from minutes 0 up to weeks 3.
 */
namespace SolviRia.FinalBuilderServer.Triggers
{
	public enum IntervalSchedule : int
	{
		isMinutes = 0,
		isHours = 1,
		isDays = 2,
		isWeeks = 3
	}
}
