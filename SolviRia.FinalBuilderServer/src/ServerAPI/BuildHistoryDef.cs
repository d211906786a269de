using System;
using System.Collections.Generic;
using System.Text;
using System.Xml.Serialization;


using SolviRia.FinalBuilderServer.Build.Log_Manager;

namespace SolviRia.FinalBuilderServer.ServerAPI
{
    /// <summary>
    /// Build History Definition used to represent an in-memory record of a previously run build.
    /// </summary>
    [Serializable]
    public class BuildHistoryDef
    {
        public Int32 UnitTestsPassed { get; set; }
        public Int32 UnitTestsFailed { get; set; }
        public Int32 UnitTestsNotRun { get; set; }
        public Int32 UnitTestsDuration { get; set; }

        public Int32 UnitTestTotal
        {
            get
            {
                return UnitTestsPassed + UnitTestsFailed + UnitTestsNotRun;
            }
        }
        
        

        /// <summary>
        /// Gets a <c>string</c> that contains the most recent status message.
        /// </summary>

        public String LatestStatusMessage { get; set; }

        /// <summary>
        /// Gets the most recent amount of elapsed <see cref="TimeSpan"/> for this build.
        /// </summary>

        public TimeSpan ElapsedTime
        {
            get
            {
                return GetElapsedTime();
            }
        }

        /// <summary>
        /// Gets the date and time the build started.
        /// </summary>
        public DateTime RunStart { get; set; }

        /// <summary>
        /// Gets the date and time the build completed.
        /// </summary>
        public DateTime RunFinish { get; set; }

        /// <summary>
        /// Gets a <c>bool</c> value that indicates whether the build was reported successful or not.
        /// </summary>
        public bool RunStatus { get; set; }

        /// <summary>
        /// Gets a <c>string</c> that contains the username of the person that created/started the build.
        /// </summary>

        public String StartedBy { get; set; }

        /// <summary>
        /// Gets a <c>bool</c> that reports whether the record has been deleted or not.
        /// </summary>

        public Boolean Deleted { get; set; }

        /// <summary>
        /// Gets the unique build id, or <see cref="Guid"/> that contains the build id.
        /// </summary>

        public String BuildID { get; set; }

        public String FailedReason { get; set; }
        public String LogTitle { get; set; }



        /// <summary>
        /// A running build measures up to the current time, and a terminated build reports zero.
        /// Otherwise the result is RunFinish minus RunStart.
        /// </summary>
        private TimeSpan GetElapsedTime()
        {
            TimeSpan result;
            if (BuildRunning)
            {
                DateTime now = DateTime.Now;
                result = now.Subtract(RunStart);
            }
            else if (BuildTerminated)
            {
                result = new TimeSpan();
            }
            else
            {
                result = RunFinish.Subtract(RunStart);
            }
            return result;
        }

        public Boolean BuildTimedOut { get; set; }

        [XmlIgnore]
        public Boolean BuildTerminated
        {
            // RunFinish holds a marker instead of a real time here. OA date 2.0 with RunStatus
            // false marks a terminated build.
            get { return (!RunStatus && RunFinish == DateTime.FromOADate(2.0)); }
        }

        [XmlIgnore]
        public Boolean BuildRunning
        {
            // OA date 0.0 in RunFinish with RunStatus false marks a build still running.
            get { return (!RunStatus && RunFinish == DateTime.FromOADate(0.0)); }
        }

        [XmlIgnore]
        public Boolean BuildCompleted
        {
            get { return RunFinish >= RunStart; }
        }

        /// <summary>
        /// Opens its own log session. For each error row it writes "[Action Failed] - " and the
        /// error text, then the rows under each Messages child, then a blank line. It returns an
        /// empty string when the build has no error rows.
        /// </summary>
        internal static String GetExtendedFailureReason(ProjectDef project, BuildHistoryDef build)
        {
            var messages = new StringBuilder();
            using (var logSession = ServerMain.Instance.Engine.Log.GetSession(project.ProjectLogFilename))
            {                
                var errors = logSession.Session.GetBuildLogErrorRows(build.BuildID);
                foreach (var error in errors)
                {
                    messages.AppendLine("[Action Failed] - " + error.Text);
                    var logRows = logSession.Session.GetBuildLogRows(build.BuildID, error.LogID);     
                    foreach (var logRow in logRows)
                    {
                        if (logRow.RowType == BuildLogRowType.Messages)
                        {
                            var messageRows = logSession.Session.GetBuildLogRows(build.BuildID, logRow.LogID);
                            foreach (var messageRow in messageRows)
                            {
                                messages.AppendLine(messageRow.Text);
                            }
                        }
                    }
                    messages.AppendLine();
                }                            
            }
            return messages.ToString();
        }

        public String GetElapsedTimeText()
        {
            String result = String.Empty;
            
            TimeSpan duration;
            duration = ElapsedTime;
            
            // Hours is the hours component only. Example: 1 h 0 min 5 s gives "1 hrs 0 mins 5
            // secs", and 7 s gives "7 secs".
            if (duration.Hours > 0)
            {
                result = duration.Hours + " hrs ";
            }

            if (duration.Minutes > 0 || duration.Hours > 0)
            {
                result += duration.Minutes + " mins ";
            }

            result += duration.Seconds + " secs";

            return result.Trim();
        }

        #region IComparer Member

        /// <summary>
        /// Used to compare the date order of two <see cref="BuildHistoryDef"/> objects.
        /// </summary>

        public class BuildHistoryDateComparer : IComparer<BuildHistoryDef>
        {
            /// <summary>
            /// Orders by RunStart ascending. A null first argument sorts before the other.
            /// </summary>
            public Int32 Compare(BuildHistoryDef x, BuildHistoryDef y)
            {
                if (x == null)
                {
                    return -1;
                }
                if (y == null)
                {
                    return 1;
                }
                return x.RunStart.CompareTo(y.RunStart);
            }

            #endregion
        }
    }
}
