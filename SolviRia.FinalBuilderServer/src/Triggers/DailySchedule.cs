/*
 * Daily schedule choices: every day 0, weekdays 1, every X days 2.
 */
namespace SolviRia.FinalBuilderServer.Triggers
{
	public enum DailySchedule
	{
		dsEveryDay		= 0,
		dsWeekdays		= 1,
		dsEveryXDays	= 2
	}
}
