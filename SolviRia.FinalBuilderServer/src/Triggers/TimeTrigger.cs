/*
 * Decides when a time-based trigger fires. Every setting lives in a PropertyCollection keyed by
 * the c* name constants, and CreateProperties fills in their defaults. The Frequency value picks
 * one of five static tests from _testMethods. On each TriggerTest the chosen test gets the
 * settings, the current time, the start date and time, LastTriggered and _lastTested; a true
 * result marks the trigger as triggered and adds a message. The daily, weekly and monthly tests
 * share CheckTime for the time-of-day gate, and the Generate*Description methods turn the same
 * settings into readable text.
 */
using System;
using System.Collections.Generic;
using SolviRia.FinalBuilderServer.ServerAPI;
using SolviRia.FinalBuilderServer.Triggers.Output;
using System.Xml.Serialization;

namespace SolviRia.FinalBuilderServer.Triggers
{
	[Serializable, ControlPath("./TriggerControls/ucTimeTrigger.ascx")]
	[DisplayName("Time Trigger")]
	public sealed class TimeTrigger : TriggerDef
	{
		#region PropertyNames

		public const string cFrequency = "Frequency";

		public const string cDailySchedule = "DailySchedule";
		public const string cStartDateTime = "StartDateTime";
		public const string cDailyFrequency = "DailyFrequency";

		public const string cWeeklyFrequency = "WeeklyFrequency";
		/// <summary>
		/// The weekly test builds these names as "RunOn" plus the DayOfWeek name, so the RunOn
		/// constants must stay in exactly this form.
		/// </summary>
		public const string cRunOnMonday = "RunOnMonday";
		public const string cRunOnTuesday = "RunOnTuesday";
		public const string cRunOnWednesday = "RunOnWednesday";
		public const string cRunOnThursday = "RunOnThursday";
		public const string cRunOnFriday = "RunOnFriday";
		public const string cRunOnSaturday = "RunOnSaturday";
		public const string cRunOnSunday = "RunOnSunday";

		public const string cDayOfMonth = "DayOfMonth";
		public const string cUseMonth_DayOf = "UseMonth_DayOf";
		public const string cWeekNumber = "WeekNumber";
		public const string cMonth_DayOf = "Month_DayOf";

		public const string cIntervalSchedule = "IntervalSchedule";
		public const string cIntervalScheduleValue = "IntervalScheduleValue";
		public const string cIntervalExceptTimeFrom = "IntervalExceptTimeFrom";
		public const string cIntervalExceptTimeTo = "IntervalExceptTimeTo";
		public const string cIntervalExceptOnDay = "IntervalExceptOnDay";
		#endregion

		/// <summary>
		/// Holds every schedule setting. It is empty after construction until CreateProperties runs
		/// or an update replaces it.
		/// </summary>
		public PropertyCollection Properties;

		/// <summary>
		/// Common signature of the five schedule tests. They are static and read settings only from
		/// the collection passed in.
		/// </summary>
		private delegate bool TestMethod(PropertyCollection properties, DateTime currentDate, DateTime triggerDate, DateTime? lastTriggered, DateTime? lastTested);

		/// <summary>
		/// Maps each TriggerFrequency to its test and is filled once in the static constructor. A
		/// frequency that has no entry never fires.
		/// </summary>
		private static readonly Dictionary<TriggerFrequency, TestMethod> _testMethods;

		/// <summary>
		/// Time of the previous TriggerTest, which CheckTime uses to space out late checks by 5
		/// minutes. It is null until the first test and again after each activation.
		/// </summary>
		private DateTime? _lastTested = null;

		#region Constructors /Destructors

		public TimeTrigger()
		{
			Properties = new PropertyCollection();
			TriggerDelay = 0;
			// An update replaces Properties with the source trigger's collection, and an
			// activation clears _lastTested.
			OnUpdated += UpdateEvent;
			OnTriggerActivated += ActivatedEvent;
		}

		private void ActivatedEvent(object sender, EventArgs e)
		{
			// With no last test time, CheckTime rejects any check more than 5 minutes past the
			// start time until one more test has been made.
			_lastTested = null;
		}

		/// <summary>
		/// Sets the defaults: once-off at the current time, daily every day, weekly every 1 week
		/// with no day picked, monthly on day 1, an interval of 0 minutes, and an except window
		/// from 17:30 to 09:00 on Saturday and Sunday.
		/// </summary>
		public void CreateProperties()
		{
			Properties.Add(new Property(cFrequency, PropertyType.ptInteger, (int)TriggerFrequency.tfOnceOff));

			Properties.Add(new Property(cDailySchedule, PropertyType.ptInteger, (int)DailySchedule.dsEveryDay));
			Properties.Add(new Property(cStartDateTime, PropertyType.ptDateTime, DateTime.Now));
			Properties.Add(new Property(cDailyFrequency, PropertyType.ptInteger, 1));

			Properties.Add(new Property(cWeeklyFrequency, PropertyType.ptInteger, 1));
			Properties.Add(new Property(cRunOnMonday, PropertyType.ptBoolean, false));
			Properties.Add(new Property(cRunOnTuesday, PropertyType.ptBoolean, false));
			Properties.Add(new Property(cRunOnWednesday, PropertyType.ptBoolean, false));
			Properties.Add(new Property(cRunOnThursday, PropertyType.ptBoolean, false));
			Properties.Add(new Property(cRunOnFriday, PropertyType.ptBoolean, false));
			Properties.Add(new Property(cRunOnSaturday, PropertyType.ptBoolean, false));
			Properties.Add(new Property(cRunOnSunday, PropertyType.ptBoolean, false));
			Properties.Add(new Property(cDayOfMonth, PropertyType.ptInteger, 1));
			Properties.Add(new Property(cUseMonth_DayOf, PropertyType.ptBoolean, false));
			Properties.Add(new Property(cWeekNumber, PropertyType.ptInteger, 1));
			Properties.Add(new Property(cMonth_DayOf, PropertyType.ptInteger, 1));

			Properties.Add(new Property(cIntervalSchedule, PropertyType.ptInteger, (int)IntervalSchedule.isMinutes));
			// A value of 0 makes the interval zero, so the interval test passes on every check
			// that falls outside the except days and the except window.
			Properties.Add(new Property(cIntervalScheduleValue, PropertyType.ptInteger, 0));
			// The except times are stored as strings and parsed with DateTime.TryParse when
			// tested. A value of "-1" in either one turns the window off.
			Properties.Add(new Property(cIntervalExceptTimeFrom, PropertyType.ptString, "17:30"));
			Properties.Add(new Property(cIntervalExceptTimeTo, PropertyType.ptString, "09:00"));
			Properties.Add(new Property(cIntervalExceptOnDay, PropertyType.ptInteger, (int)(IntervalExceptDay.Saturday | IntervalExceptDay.Sunday)));
		}

		private void UpdateEvent(object sender, ServerAPI.UpdatableObject.UpdatedEventArgs args)
		{
			// The cast expects the update source to be a TimeTrigger; any other type throws
			// InvalidCastException.
			Properties = ((TimeTrigger)args.UpdateSource).Properties;
		}
		#endregion

		public override object Clone()
		{
			TimeTrigger result = (TimeTrigger)base.Clone();
			// Removes this instance's handler from the clone and adds the clone's own, so an
			// update to the clone sets the clone's Properties rather than this instance's.
			result.OnUpdated -= UpdateEvent;
			result.OnUpdated += result.UpdateEvent;
			return result;
		}


		public TimeTrigger(bool createProperties)
			: this()
		{
		}

		#region Trigger Description Handling

		protected override string GetAutomaticDescription(ProjectCollection projects)
		{
			TriggerFrequency triggerFreq = (TriggerFrequency)Properties[cFrequency].AsInteger;

			// An exception while building the text gives an empty description, and so does a
			// frequency the switch does not handle.
			try
			{
				switch (triggerFreq)
				{
					case TriggerFrequency.tfOnceOff:
						return GenerateOnceOffDescription();
					case TriggerFrequency.tfDaily:
						return GenerateDailyDescription();
					case TriggerFrequency.tfWeekly:
						return GenerateWeeklyDescription();
					case TriggerFrequency.tfMonthly:
						return GenerateMonthlyDescription();
					case TriggerFrequency.tfInterval:
						return GenerateIntervalDescription();
				}
			}
			catch
			{
				return String.Empty;
			}
			return string.Empty;
		}


		#endregion


		protected override void BeforeTest()
		{
			base.BeforeTest();
			// Every test starts with no delay, the same value the constructor sets.
			TriggerDelay = 0;
		}

		protected override ITriggerOutput TriggerTest()
		{
			TriggerFrequency frequency = (TriggerFrequency)Properties[cFrequency].AsInteger;

			// Read once so that the test and the message use the same instant.
			DateTime currentDate = DateTime.Now;
			DateTime triggerDate = Properties[cStartDateTime].AsDateTime;

			TextTriggerOutput result = new TextTriggerOutput(this.Name);

			// A frequency with no test method returns output without messages, but _lastTested is
			// still updated.
			if (_testMethods.ContainsKey(frequency) &&
				_testMethods[frequency].Invoke(Properties, currentDate, triggerDate, LastTriggered, _lastTested))
			{
				setTriggered(currentDate);
				result.Messages.Add(String.Format("Triggered on {0:F}", currentDate));
			}

			// Set after every test, whether or not it fired, so that the next CheckTime can
			// measure the gap between tests.
			_lastTested = DateTime.Now;

			return result;
		}

		/// <summary>
		/// Counts whole 7-day blocks since the start of the year: days 1 to 6 give 0, day 7 gives 1
		/// and day 365 gives 52.
		/// </summary>
		private static int WeekOfYear(DateTime dt)
		{
			return (dt.DayOfYear / 7);
		}

		static TimeTrigger()
		{
			// Filled once for the type, so all instances share these stateless tests.
			_testMethods = new Dictionary<TriggerFrequency, TestMethod>();
			_testMethods.Add(TriggerFrequency.tfOnceOff, TestOnceOffTrigger);
			_testMethods.Add(TriggerFrequency.tfDaily, TestDailyTrigger);
			_testMethods.Add(TriggerFrequency.tfWeekly, TestWeeklyTrigger);
			_testMethods.Add(TriggerFrequency.tfMonthly, TestMonthlyTrigger);
			_testMethods.Add(TriggerFrequency.tfInterval, TestIntervalTrigger);
		}

		/// <summary>
		/// Fires at the first test at or after the start date and time, and never again while
		/// LastTriggered has a value.
		/// </summary>
		private static bool TestOnceOffTrigger(PropertyCollection properties, DateTime currentDate, DateTime triggerDate, DateTime? lastTriggered, DateTime? lastTested)
		{
			// Trigger once at the specified date time. A resolution of 1 minute is supported
			// (the trigger designer only allows for this anyway).
			return (currentDate >= triggerDate) && (!lastTriggered.HasValue);
		}

		private string GenerateOnceOffDescription()
		{
			return string.Format("Trigger once at {0}.", Properties[cStartDateTime].AsDateTime);
		}

		//  Daily Trigger Details
		private static bool TestDailyTrigger(PropertyCollection properties, DateTime currentDate, DateTime triggerDate, DateTime? lastTriggered, DateTime? lastTested)
		{
			// The time-of-day gate comes first, then the schedule type narrows which days qualify.
			// A schedule the switch does not handle falls through to false.
			if (CheckTime(triggerDate, currentDate, lastTriggered, lastTested))
			{
				DailySchedule dailySchedule = (DailySchedule)properties[cDailySchedule].AsInteger;

				// Time/Date Check has passed - check any relevant auxiliary conditions
				switch (dailySchedule)
				{
					case DailySchedule.dsEveryDay:
						return true;

					case DailySchedule.dsEveryXDays:
						if (lastTriggered.HasValue)
						{
							// Compares dates only. If the trigger last fired on the 3rd with a
							// frequency of 3, it may fire on the 6th or any later date, at the
							// time CheckTime allows.
							DateTime nextValidDate = lastTriggered.Value.AddDays(properties[cDailyFrequency].AsInteger);
							return (currentDate.Date >= nextValidDate.Date);
						}
						// No last triggered - fire in.
						return true;

					case DailySchedule.dsWeekdays:
						// Weekdays means Monday to Friday.
						return (!((currentDate.Date.DayOfWeek == DayOfWeek.Saturday) || (currentDate.Date.DayOfWeek == DayOfWeek.Sunday)));

				}
			}

			return false;
		}

		private string GenerateDailyDescription()
		{
			DailySchedule dailySchedule = (DailySchedule)Properties[cDailySchedule].AsInteger;
			// Only the time part of the start date and time appears in the text.
			DateTime triggerTime = Properties[cStartDateTime].AsDateTime;

			switch (dailySchedule)
			{
				case DailySchedule.dsEveryDay:
					return string.Format("Trigger every day at {0}.", triggerTime.ToShortTimeString());
				case DailySchedule.dsEveryXDays:
					return string.Format("Trigger every {0} days at {1}.", Properties[cDailyFrequency].AsInteger, triggerTime.ToShortTimeString());
				case DailySchedule.dsWeekdays:
					return string.Format("Trigger every week day at {0}.", triggerTime.ToShortTimeString());
			}
			return string.Empty;
		}

		//  Weekly Trigger Details
		private static bool TestWeeklyTrigger(PropertyCollection properties, DateTime currentDate, DateTime triggerDate, DateTime? lastTriggered, DateTime? lastTested)
		{
			// Looks up the day flag by name, for example RunOnFriday on a Friday. Both the time
			// gate and the flag must pass.
			if (CheckTime(triggerDate, currentDate, lastTriggered, lastTested) &&
				properties[String.Format("RunOn{0}", currentDate.DayOfWeek)].AsBool)
			{
				// Valid time and day - make sure frequency is fine.
				int frequency = properties[cWeeklyFrequency].AsInteger;
				// A frequency of 1 fires on every picked day. Larger values count weeks from the
				// start date's WeekOfYear.
				if (frequency == 1)
					return true;
				else
				{
					int refWeekNo = WeekOfYear(triggerDate);
					int currWeekNo = WeekOfYear(currentDate);

					// Never fires within the week of the start date.
					if (currWeekNo == refWeekNo)
						return false;
					else if (currWeekNo > refWeekNo)
					{
						// With frequency 2 and start week 1, week 3 gives (3-1+1)%2=1, so no; week
						// 4 gives 0, so yes.
						if ((currWeekNo - refWeekNo + 1) % frequency == 0)
							return true;
					}
					else
					{
						// A current week below the start week means the year has rolled over, so
						// the weeks left in the start year are added. With end week 52, start 50,
						// current 1 and frequency 2: (52-50+1+1)%2=0 fires.
						if ((WeekOfYear(new DateTime(triggerDate.Year, 12, 31)) - refWeekNo + currWeekNo + 1) % frequency == 0)
							return true;
					}
				}
			}

			return false;
		}

		private string GenerateWeeklyDescription()
		{
			DateTime triggerTime = Properties[cStartDateTime].AsDateTime;
			return string.Format("Trigger weekly at {0}.", triggerTime.ToShortTimeString());
		}

		//  Monthly Trigger Details
		private static bool TestMonthlyTrigger(PropertyCollection properties, DateTime currentDate, DateTime triggerDate, DateTime? lastTriggered, DateTime? lastTested)
		{
			if (CheckTime(triggerDate, currentDate, lastTriggered, lastTested))
			{
				if (properties[cUseMonth_DayOf].AsBool)
				{
					// Compared with the integer DayOfWeek value, Sunday 0 to Saturday 6.
					int monthDayOf = properties[cMonth_DayOf].AsInteger;
					if ((int)currentDate.DayOfWeek != monthDayOf)
						return false;
					int weekNumber = properties[cWeekNumber].AsInteger;
					// A value of -1 means the last such weekday of the month: a date one week
					// later falls in the next month.
					if (weekNumber == -1)
					{
						// last X day of month
						DateTime oneWkFwd = currentDate.AddDays(7);
						return (oneWkFwd.Month != currentDate.Month);
					}
					else
					{
						// Counts which occurrence today is by stepping back a week at a time. On
						// the 15th, the 8th and the 1st are in the month but the step before is
						// not, so i is 3, the third such weekday.
						int i = 1;
						while ((currentDate.AddDays(-7 * i).Month == currentDate.Month))
							i += 1;
						return (weekNumber == i);
					}
				}
				else
				{
					// Fires on the exact day. When the set day is past the month's end, it fires
					// on the last day instead: day 31 fires on the 30th of a 30-day month and on
					// the 28th of a 28-day February.
					int dayOfMonth = properties[cDayOfMonth].AsInteger;
					if ((currentDate.Day == dayOfMonth) ||
					   ((DateTime.DaysInMonth(currentDate.Year, currentDate.Month) == currentDate.Day) && (dayOfMonth >= currentDate.Day)))
						return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Passes at most once per calendar day, at or after the start time of day. Within 5
		/// minutes of that time it passes at once; later it needs an earlier test at least 5
		/// minutes back. With a start of 09:00, a test at 09:02 passes; a first test at 09:30 fails
		/// because there is no last test, and a test at 09:36 after it passes.
		/// </summary>
		private static bool CheckTime(DateTime triggerDate, DateTime currentDate, DateTime? lastTriggered, DateTime? lastTested)
		{
			if (currentDate.TimeOfDay >= triggerDate.TimeOfDay)
			{
				// Time is valid.
				if (lastTriggered.HasValue && (lastTriggered.Value.Date == currentDate.Date))
					// Already triggered on this date.
					return false;
				TimeSpan diff = currentDate.TimeOfDay - triggerDate.TimeOfDay;

				if (diff.TotalMinutes > 5)
				{
					// Only time trigger every 5 minutes.
					if (!lastTested.HasValue)
						return false;
					else
					{
						TimeSpan span = currentDate - lastTested.Value;
						if (span.TotalMinutes < 5)
							return false;
					}
				}
				return true;
			}
			return false;
		}

		private string GenerateMonthlyDescription()
		{
			DateTime triggerTime = Properties[cStartDateTime].AsDateTime;
			// True when the fixed day of month is used, that is when UseMonth_DayOf is false. The
			// weekday form gives only the time.
			bool useDayOf = !Properties[cUseMonth_DayOf].AsBool;

			if (useDayOf)
				return string.Format("Trigger on day {0} of the month at {1}.", Properties[cDayOfMonth].AsInteger, triggerTime.ToShortTimeString());
			else
				return string.Format("Trigger monthly at {0}.", triggerTime.ToShortTimeString());

		}

		//  Interval Trigger Details
		private static bool TestIntervalTrigger(PropertyCollection properties, DateTime currentDate, DateTime triggerDate, DateTime? lastTriggered, DateTime? lastTested)
		{
			// Never fired yet, so it fires on the first test, with no interval or except checks.
			if (!lastTriggered.HasValue)
				return true;

			IntervalSchedule schedule = (IntervalSchedule)properties[cIntervalSchedule].AsInteger;
			int scheduleVal = properties[cIntervalScheduleValue].AsInteger;

			// A schedule the switch does not handle keeps MaxValue, which no span reaches, so
			// after its first firing the trigger does not fire again.
			TimeSpan interval = TimeSpan.MaxValue;

			switch (schedule)
			{
				case IntervalSchedule.isMinutes:
					interval = new TimeSpan(0, scheduleVal, 0);
					break;
				case IntervalSchedule.isHours:
					interval = new TimeSpan(scheduleVal, 0, 0);
					break;
				case IntervalSchedule.isDays:
					interval = new TimeSpan(scheduleVal, 0, 0, 0);
					break;
				case IntervalSchedule.isWeeks:
					interval = new TimeSpan(scheduleVal * 7, 0, 0, 0);
					break;
			}

			TimeSpan span = currentDate - lastTriggered.Value;

			// Example: hours with value 2, last fired at 10:00, now 12:05; the span of 2:05
			// passes.
			if (span >= interval)
			{
				// Check Ex Date
				IntervalExceptDay exDay = (IntervalExceptDay)properties[cIntervalExceptOnDay].AsInteger;
				// Maps today's DayOfWeek to the IntervalExceptDay member with the same name;
				// Enum.Parse throws if no member has that name.
				IntervalExceptDay adjDay = (IntervalExceptDay)Enum.Parse(typeof(IntervalExceptDay), Enum.GetName(typeof(DayOfWeek), currentDate.DayOfWeek));

				// Skips when today's flag is set in the except mask; the defaults skip Saturday
				// and Sunday.
				if ((exDay & adjDay) == adjDay)
					return false;

				if ((properties[cIntervalExceptTimeFrom].AsString != "-1") && (properties[cIntervalExceptTimeTo].AsString != "-1"))
				{
					DateTime timeFrom;
					DateTime timeTo;

					// check for valids
					if (!DateTime.TryParse(properties[cIntervalExceptTimeFrom].AsString, out timeFrom) ||
						!DateTime.TryParse(properties[cIntervalExceptTimeTo].AsString, out timeTo))
						return false;

					// Moves both times onto today's date so that they can be compared with
					// currentDate.
					timeFrom = new DateTime(currentDate.Year, currentDate.Month, currentDate.Day, timeFrom.Hour, timeFrom.Minute, timeFrom.Second);
					timeTo = new DateTime(currentDate.Year, currentDate.Month, currentDate.Day, timeTo.Hour, timeTo.Minute, timeTo.Second);

					// A window that crosses midnight, such as 17:30 to 09:00, is spread over two
					// days. At 08:00 the start moves back to yesterday 17:30; at 18:00 the end
					// moves on to tomorrow 09:00. Both windows contain the current time, so the
					// trigger does not fire.
					if (currentDate.TimeOfDay < timeTo.TimeOfDay)
					{
						if (timeFrom.TimeOfDay > timeTo.TimeOfDay)
							timeFrom = timeFrom.AddDays(-1);
					}
					else
					{
						if ((currentDate.TimeOfDay > timeFrom.TimeOfDay) && (timeTo.TimeOfDay < timeFrom.TimeOfDay))
							timeTo = timeTo.AddDays(1);
					}

					// At 12:00 the window stays from today 17:30 to today 09:00, which contains no
					// time, so the trigger fires.
					if ((currentDate >= timeFrom) && (currentDate <= timeTo))
						return false;
				}
				return true;
			}

			return false;
		}

		private string GenerateIntervalDescription()
		{
			string description = string.Empty;

			IntervalSchedule schedule = (IntervalSchedule)Properties[cIntervalSchedule].AsInteger;
			int scheduleVal = Properties[cIntervalScheduleValue].AsInteger;

			switch (schedule)
			{
				case IntervalSchedule.isDays:
					description = string.Format("Trigger every {0} days", scheduleVal);
					break;
				case IntervalSchedule.isHours:
					description = string.Format("Trigger every {0} hours", scheduleVal);
					break;
				case IntervalSchedule.isMinutes:
					description = string.Format("Trigger every {0} minutes", scheduleVal);
					break;
				case IntervalSchedule.isWeeks:
					description = string.Format("Trigger every {0} weeks", scheduleVal);
					break;
			}

			// Adds the except days only when at least one is set; otherwise the sentence just
			// ends.
			IntervalExceptDay exceptDay = (IntervalExceptDay)Properties[cIntervalExceptOnDay].AsInteger;
			if (exceptDay != IntervalExceptDay.None)
			{
				description += string.Format(", except on {0:g}.", exceptDay);
			}
			else
			{
				description += ".";
			}

			return description;
		}
	}
}
