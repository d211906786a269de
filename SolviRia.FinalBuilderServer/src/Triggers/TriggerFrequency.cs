/*
 * Trigger frequencies, from tfDaily 0 to tfInterval 4.
 */
namespace SolviRia.FinalBuilderServer.Triggers
{
	public enum TriggerFrequency
	{
		tfDaily		= 0,
		tfWeekly	= 1,
		tfMonthly	= 2,
		tfOnceOff	= 3,
		tfInterval	= 4
	}
}
