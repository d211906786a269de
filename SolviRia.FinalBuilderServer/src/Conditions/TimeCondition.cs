using System;
using SolviRia.FinalBuilderServer.ServerAPI;
using SolviRia.FinalBuilderServer.Engine;

namespace SolviRia.FinalBuilderServer.Conditions
{
    [Serializable]
    [ControlPath("~/TriggerConditionControls/ucTimeCondition.ascx")]
    [DisplayName("If Time Between")]
    public class TimeCondition : ConditionDef
    {
        public DateTime BeginTime { get; set; }
        public DateTime EndTime { get; set; }
        public bool DynamicDelay {get;set;}

		public TimeCondition()
		{
		}

		/// <summary>
		/// Only the time of day of BeginTime and EndTime is used; their dates are ignored. Returns
		/// true, blocking the start, while now is inside the range, both ends included.
		/// </summary>
		public override bool Test( SolviRia.FinalBuilderServer.ServerAPI.ProjectDef triggeredProject, SolviRia.FinalBuilderServer.ServerAPI.ProjectCollection projects, BuildQueueItem currentItem, BuildQueueItem[] queuedProjects )
		{
			DateTime now = DateTime.Now;

			DateTime beginTimeToday = new DateTime( now.Year, now.Month, now.Day, this.BeginTime.Hour, this.BeginTime.Minute, this.BeginTime.Second );
			DateTime endTimeToday = new DateTime( now.Year, now.Month, now.Day, this.EndTime.Hour, this.EndTime.Minute, this.EndTime.Second );

			// If start time has larger time of day than the end time then the condition covers both
			// days (e.g. 11pm - 3pm)
			if( now.TimeOfDay < endTimeToday.TimeOfDay )
			{
				// Our time range spills over midnight
				// This means that our start time may actually be yesterday e.g
				// It's 3 am, time range is 11 pm to 4 am - our first start time would be yesterday.
				if( beginTimeToday.TimeOfDay > endTimeToday.TimeOfDay )
				{
					// Example: at 03:00 with a range of 23:00–04:00, begin becomes 23:00 yesterday
					// and end stays 04:00 today, so now is inside.
					beginTimeToday = beginTimeToday.AddDays( -1 );
				}
			}
			else
			{
				// Our current time of day is later in the day than the beginning of the range
				// If our end time is less than the beginning of the range then ...
				//		... the end of the range will be tomorrow morning
				if( now.TimeOfDay > beginTimeToday.TimeOfDay && endTimeToday.TimeOfDay < beginTimeToday.TimeOfDay )
				{
					// Example: at 23:30 with a range of 23:00–04:00, end becomes 04:00 tomorrow,
					// so now is inside.
					endTimeToday = endTimeToday.AddDays( 1 );
				}
			}

			if( ( now >= beginTimeToday ) && ( now <= endTimeToday ) )
			{
				if ( DynamicDelay )
				{
					// With DynamicDelay the queue delay becomes the minutes left in the range,
					// rounded up: at 03:10 with end 04:00 that is 50 minutes, and 49.5 minutes
					// becomes 50.
					TimeSpan timeLeft = endTimeToday - now;
					if ( timeLeft >= TimeSpan.Zero && timeLeft < TimeSpan.MaxValue )
					{
						this.QueueDelay = Math.Ceiling( timeLeft.TotalMinutes );
					}
				}
				return true;
			}

			return false;
		}

        public override string GenerateDescription(SolviRia.FinalBuilderServer.ServerAPI.ProjectDef currentProject, SolviRia.FinalBuilderServer.ServerAPI.ProjectCollection projects)
        {
            return String.Format("Do not start if time is between {0:t} and {1:t}", BeginTime, EndTime);
        }
    }
}
