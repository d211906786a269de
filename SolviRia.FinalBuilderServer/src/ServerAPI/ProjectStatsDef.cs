/*
 * Records a project's last-run results and its running success and failure counts. These are
 * XML-serializable except for the computed LastRunTerminated flag. The other derived values come
 * from stored ones: the test total is a sum of counts, and the record counts as empty when it has
 * no project ID.
 */
using System;
using System.Xml.Serialization;

namespace SolviRia.FinalBuilderServer.ServerAPI
{
    [Serializable]
    public class ProjectStatsDef
    {
        /// <summary>
        /// Starts as an empty string, so readers such as filters get a non-null name unless null is
        /// assigned.
        /// </summary>
        private string _LastRunStartedBy = "";
        #region properties...
        /// <summary>
        /// The number of UnitTests passed for the last run
        /// </summary>
        public int LastRunUnitTestsPassed { get; set; }

        /// <summary>
        /// The number of UnitTests failed for the last run
        /// </summary>
        public int LastRunUnitTestsFailed { get; set; }

        public int LastRunUnitTestsDuration { get; set; }

        public int LastRunUnitTestsNotRun { get; set; }

        /// <summary>
        /// The total number of UnitTests for the last run
        /// </summary>
        public int LastRunUnitTestsTotal
        {
            // Duration is not part of the total. For example, 8 passed, 1 failed and 2 not run
            // gives 11.
            get { return LastRunUnitTestsPassed + LastRunUnitTestsFailed + LastRunUnitTestsNotRun; }
        }

        public string ProjectID { get; set; }

        public bool CurrentlyRunning { get; set; }


        public bool? LastRunResult { get; set; }


        public DateTime? LastRunDate { get; set; }


        public DateTime? LastRunFinish { get; set; }


        public string LastRunStartedBy
        {
            get { return _LastRunStartedBy; }
            set { _LastRunStartedBy = value; }
        }


        public int TotalSuccess { get; set; }


        public int TotalFailed { get; set; }


        [XmlIgnore]
        public bool LastRunTerminated
        {
            get
            {
                // A run counts as terminated only when it failed and its finish time equals the
                // fixed value DateTime.FromOADate(2). Any other finish time, or a missing result
                // or finish time, gives false.
                return LastRunResult != null &&
                    LastRunFinish != null &&
                    (!LastRunResult.Value && LastRunFinish.Value == DateTime.FromOADate(2));
            }
        }


        public bool IsEmpty
        {
            get
            {
                // Depends on ProjectID alone. Empty hands out an instance whose ID is unset, so
                // IsEmpty is true for it.
                return String.IsNullOrEmpty(ProjectID);
            }
        }

        public static ProjectStatsDef Empty
        {
            // Builds a new instance on each call, so callers can change the result without
            // affecting each other.
            get { return new ProjectStatsDef();}
        }

        #endregion

    }

}
