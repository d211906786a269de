/*
 * Stops a project from starting when it last ran, or was last started by one chosen trigger, less
 * than a set number of minutes ago. Test returns true to hold the build and false to let it go.
 * When it holds and UpdateDelayAutomatically is set, it also stores in QueueDelay how many whole
 * minutes remain. The limit is kept in minutes in Duration, which is what gets XML-serialized;
 * Time is a TimeSpan view of it. GenerateDescription turns the same settings into a readable
 * sentence.
 */
#region Using Directives

using System;
using System.Xml.Serialization;
using SolviRia.FinalBuilderServer.Engine;
using SolviRia.FinalBuilderServer.ServerAPI;

#endregion

namespace SolviRia.FinalBuilderServer.Conditions
{
    /// <summary> Condition that checks how long it's been since the last build. </summary>
    [Serializable]
    [DisplayName("Time Since Last Run"), ControlPath("~/TriggerConditionControls/ucTimeSinceCondition.ascx")]
    public class TimeSinceCondition : ConditionDef
    {
        #region public TimeSinceCondition()

        public TimeSinceCondition()
        {
        }

        #endregion // public TimeSinceCondition()

        #region public double Duration

        /// <summary>
        /// Gets or sets the Duration.
        /// </summary>
        public double Duration { get; set; }

        #endregion // public double Duration

        #region public TimeSpan Time

        /// <summary>
        /// Excluded from XML so the limit is stored once, as Duration. Setting Time writes its
        /// total minutes back, so 1.5 hours becomes 90.
        /// </summary>
        [XmlIgnore]
        public TimeSpan Time
        {
            get { return TimeSpan.FromMinutes(Duration); }
            set { Duration = value.TotalMinutes; }
        }

        #endregion // public TimeSpan Time

        #region public string TriggerId

        /// <summary>
        /// Only read in LastTriggeredRun mode, where it selects the trigger whose last firing is
        /// measured.
        /// </summary>
        private string _triggerId;

        /// <summary> Gets or sets the TriggerId. </summary>
        public string TriggerId
        {
            get { return _triggerId; }
            set { _triggerId = value; }
        }

        #endregion // public string TriggerId

        #region TimeSinceType Type

        /// <summary> Gets or sets the Type. </summary>
        public TimeSinceType Type { get; set; }

        #endregion // TimeSinceType Type

        #region public bool UpdateDelayAutomatically

        /// <summary>
        /// When true, a holding Test also sets QueueDelay; when false, Test only holds the build.
        /// </summary>
        private bool _updateDelayAutomatically;

        /// <summary> Gets or sets the UpdateDelayAutomatically. </summary>
        public bool UpdateDelayAutomatically
        {
            get { return _updateDelayAutomatically; }
            set { _updateDelayAutomatically = value; }
        }

        #endregion // public bool UpdateDelayAutomatically

        #region public override bool Test(ProjectDef triggeredProject, ProjectCollection projects, BuildQueueItem currentItem, BuildQueueItem[] queuedProjects)

        /// <summary>
        /// Elapsed time is measured from DateTime.Now, so the stored dates are compared as local
        /// times. Example with Duration 90: last run at 10:00 and now 10:30 gives 30 minutes
        /// elapsed, under 90, so the build is held. At 11:30 or later the method falls through to
        /// false.
        /// </summary>
        public override bool Test(ProjectDef triggeredProject, ProjectCollection projects,
                                  BuildQueueItem currentItem, BuildQueueItem[] queuedProjects)
        {
            DateTime currentDate = DateTime.Now;
            DateTime lastTriggered;

            switch (Type)
            {
                case TimeSinceType.LastRun:
                    // A project that has never run has no date, so this mode never holds it.
                    if (triggeredProject.LastRunDate.HasValue)
                    {
                        lastTriggered = triggeredProject.LastRunDate.Value;

                        if ((currentDate - lastTriggered) < Time)
                        {
                            // cannot build because the time is not right
                            if(UpdateDelayAutomatically)
                            {
                                QueueDelay = GetTimeUntilCanBuild(lastTriggered, currentDate);
                            }

                            return true;
                        }
                    }
                    break;
                case TimeSinceType.LastTriggeredRun:
                    // An unknown TriggerId, or a trigger that has never fired, lets the build
                    // proceed.
                    TriggerDef trigger = triggeredProject.GetTrigger(TriggerId);

                    if(trigger != null)
                    {
                        if(trigger.LastTriggered.HasValue)
                        {
                            lastTriggered = trigger.LastTriggered.Value;

                            if((currentDate - lastTriggered) < Time)
                            {
                                if(UpdateDelayAutomatically)
                                {
                                    QueueDelay = GetTimeUntilCanBuild(lastTriggered, currentDate);
                                }

                                return true;
                            }
                        }
                    }

                    break;
            }

            // can build
            return false;
        }

        /// <summary>
        /// Minutes are rounded up so the delay never ends before the limit: last run 10:00,
        /// Duration 90 and now 10:30:20 leaves 59 min 40 s, which gives 60. Returns 0 if the limit
        /// has already passed.
        /// </summary>
        private double GetTimeUntilCanBuild(DateTime lastTriggered, DateTime currentDate)
        {
            DateTime dateToBuild = lastTriggered.AddMinutes(Duration);
            if(currentDate < dateToBuild)
            {
                TimeSpan buildIn = dateToBuild - currentDate;
                double minutesToBuild = Math.Ceiling(buildIn.TotalMinutes);

                // we can deal with at most 999 days.
                if(minutesToBuild > TimeSpan.FromDays(999).TotalMinutes)
                {
                    // 999 days is 1,438,560 minutes, a whole number, so the floor leaves it
                    // unchanged.
                    return Math.Floor(TimeSpan.FromDays(999).TotalMinutes);
                }

                return minutesToBuild;
            }

            return 0;
        }

        #endregion // public override bool Test(ProjectDef triggeredProject, ProjectCollection projects, BuildQueueItem currentItem, BuildQueueItem[] queuedProjects)

        #region public override string GenerateDescription(ProjectDef currentProject, ProjectCollection projects)

        /// <summary>
        /// The LastTriggeredRun form names the trigger, or UNKNOWN when TriggerId no longer matches
        /// one. LastRun and any other value use the shorter sentence.
        /// </summary>
        public override string GenerateDescription(ProjectDef currentProject, ProjectCollection projects)
        {
            switch (Type)
            {
                case TimeSinceType.LastTriggeredRun:
                    TriggerDef trigger = currentProject.GetTrigger(TriggerId);
                    string triggerName = trigger == null ? "UNKNOWN" : trigger.Name;

                    return string.Format("Do not start if the project was triggered by '{0}' in the last {1}",
                        triggerName, FormatTimeSpan(Time));
                default:
                    return string.Format("Do not start if the project was run in the last {0}",
                        FormatTimeSpan(Time));
            }
        }

        /// <summary>
        /// Picks the largest unit that divides the minutes exactly: 2880 gives "2 days", 120 gives
        /// "2 hours", 90 gives "90 minutes". Zero counts as whole days and gives "0 days";
        /// fractional minutes fall through to minutes.
        /// </summary>
        private static string FormatTimeSpan(TimeSpan time)
        {
            if(time.TotalMinutes % (60*24) == 0)
            {
                return string.Format("{0} days", time.TotalDays);
            }

            if(time.TotalMinutes % 60 == 0)
            {
                return string.Format("{0} hours", time.TotalHours);
            }
            
            return string.Format("{0} minutes", time.TotalMinutes);
        }
        #endregion // public override string GenerateDescription(ProjectDef currentProject, ProjectCollection projects)
    }
}
