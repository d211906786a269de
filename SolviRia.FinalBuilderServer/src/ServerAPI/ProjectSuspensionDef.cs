using System;

namespace SolviRia.FinalBuilderServer.ServerAPI
{
    /// <summary>
    /// A project suspension that lasts SuspendedFor seconds from Date (local time).
    /// </summary>
    [Serializable]
    public class ProjectSuspensionDef
    {
        public ProjectSuspensionDef()
        {
        }

        public ProjectSuspensionDef(string suspendedBy, string reason, TimeSpan suspendFor)
        {
            SuspendedBy = suspendedBy;
            Reason = reason;
            Date = DateTime.Now;
            SuspendedFor = suspendFor.TotalSeconds;
        }

        public string SuspendedBy { get; set; }

        public string Reason { get; set; }

        public DateTime Date { get; set; }

        /// <summary>
        /// Length of the suspension in seconds.
        /// </summary>
        public double SuspendedFor { get; set; }

        public bool IsSuspened
        {
            get { return DateTime.Now < Date.AddSeconds(SuspendedFor); }
        }
    }
}
