/*
 * Weekdays from Sunday 0 to Saturday 6, the same numbering as System.DayOfWeek.
 */
namespace SolviRia.FinalBuilderServer.Triggers
{
	public enum MonthDayOf
	{
		doSunday = 0,
		doMonday = 1,
		doTuesday = 2,
		doWednesday = 3,
		doThursday = 4,
		doFriday = 5,
		doSaturday = 6
	}
}
