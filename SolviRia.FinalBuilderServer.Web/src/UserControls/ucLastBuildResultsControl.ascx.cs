/*
 * Fills a results panel with status text and colour, start and finish times, elapsed time, the
 * user who started the build, and unit test counts. SetBuildValues renders one BuildHistoryDef;
 * SetLastBuildValues renders the project's current or most recent run from ProjectDef and its
 * Stats. Both are chains of early returns, so the first matching state decides the text and which
 * rows get hidden. IsLatestBuild asks the build server for the newest history entry of the project
 * named by the page, so that project-level flags are applied only to that entry.
 */
using System;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using System.Drawing;
using SolviRia.FinalBuilderServer.Build;
using SolviRia.FinalBuilderServer.ServerAPI;
using SolviRia.FinalBuilderServer.Web.Classes;

namespace SolviRia.FinalBuilderServer.Web.UserControls
{
    public partial class ucLastBuildResultsControl : CommonUserControl
    {
        protected System.Web.UI.WebControls.Label lblHeader;
        protected ucFailedProjectLabel FailedProjectLabelStatus;
        protected System.Web.UI.WebControls.Label lblStatus;
        protected System.Web.UI.WebControls.HyperLink HyperLinkError;
        protected System.Web.UI.HtmlControls.HtmlTableRow rowUnitTestResults;
        protected System.Web.UI.WebControls.HyperLink HyperLinkUnitTests;
        protected System.Web.UI.WebControls.Label LabelUnitTestsPassed;
        protected System.Web.UI.WebControls.Label LabelUnitTestsFailed;
        protected System.Web.UI.HtmlControls.HtmlTableRow RowElapsed;
        protected System.Web.UI.HtmlControls.HtmlGenericControl SpanElapsed;
        protected System.Web.UI.WebControls.Label lblElapsed;
        protected System.Web.UI.WebControls.Label lblStartedAt;
        protected System.Web.UI.HtmlControls.HtmlTableRow RowFinished;
        protected System.Web.UI.WebControls.Label lblFinishedAt;
        protected ucUserPopup UserPopupStartedBy;

        protected void Page_Load(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// States are checked in order: missing history, timed out, terminated, running, completed.
        /// An item matching none of them leaves only the header and project name set.
        /// </summary>
        public void SetBuildValues(ProjectDef AProject, BuildHistoryDef AHistoryItem)
        {
            FailedProjectLabelStatus.Project = AProject.Name;
            lblHeader.Text = "Build Results";

            // Without a history item only the message is shown, in black; the other rows keep
            // their markup defaults.
            if (AHistoryItem == null)
            {
                lblStatus.Text = "Error finding history for this build";
                lblStatus.ForeColor = Color.Black;
                return;
            }

            // Timeout is read from the project, not the history item, so it applies only when the
            // build shown is the newest one.
            if ( AProject.TimedOut && this.IsLatestBuild(AHistoryItem.BuildID) )
            {
                lblStatus.Text = "Timed Out";
                lblStatus.ForeColor = Color.Red;
                // Start time and user come from the project's Stats, not the history item, and
                // stay blank when Stats is null or empty. The elapsed and finish rows are hidden
                // because no finish time is shown.
                if( AProject.Stats != null && !AProject.Stats.IsEmpty )
                {
                    lblStartedAt.Text = AProject.Stats.LastRunDate.ToString();
                    UserPopupStartedBy.Username = AProject.Stats.LastRunStartedBy;
                }
                RowElapsed.Visible = false;
                RowFinished.Visible = false;
                return;
            }

            // A terminated build is shown like a timeout: Stats supply start time and user, and
            // the elapsed and finish rows are hidden.
            if (AHistoryItem.BuildTerminated)
            {
                lblStatus.Text = "Terminated";
                lblStatus.ForeColor = Color.Red;
                if( AProject.Stats != null && !AProject.Stats.IsEmpty )
                {
                    lblStartedAt.Text = AProject.Stats.LastRunDate.ToString();
                    UserPopupStartedBy.Username = AProject.Stats.LastRunStartedBy;
                }
                RowElapsed.Visible = false;
                RowFinished.Visible = false;
                return;
            }

            // A history entry still marked running that is not the newest entry, or on a page
            // without a project name, is displayed as Terminated.
            if (AHistoryItem.BuildRunning)
            {
                if (this.IsLatestBuild(AHistoryItem.BuildID))
                {
                    // The build's status message is HTML-encoded before it goes into the label
                    // text.
                    if (!String.IsNullOrEmpty(AHistoryItem.LatestStatusMessage))
                        lblStatus.Text = "Running - " + System.Web.HttpUtility.HtmlEncode(AHistoryItem.LatestStatusMessage);
                    else
                        lblStatus.Text = "Running";

                    lblStatus.ForeColor = Color.Orange;
                    lblStartedAt.Text = AHistoryItem.RunStart.ToString();
                    UserPopupStartedBy.Username = AHistoryItem.StartedBy;
                    lblElapsed.Text = SolviRia.FinalBuilderServer.Web.Classes.ContentFormatters.FormatTimeSpan(AHistoryItem.ElapsedTime);
                    // The elapsed caption is switched to "Elapsed:" because the time is still
                    // counting, and the finish row is hidden.
                    SpanElapsed.InnerText = "Elapsed:";
                    RowFinished.Visible = false;
                }
                else
                {
                    lblStatus.Text = "Terminated";
                    lblStatus.ForeColor = Color.Red;
                    if (AProject.Stats != null && !AProject.Stats.IsEmpty)
                    {
                        lblStartedAt.Text = AProject.Stats.LastRunDate.ToString();
                        UserPopupStartedBy.Username = AProject.Stats.LastRunStartedBy;
                    }
                    RowElapsed.Visible = false;
                    RowFinished.Visible = false;
                }
                return;
            }

            // On success the label keeps its markup colour; failure turns it red. Elapsed time
            // comes straight from the history item's ElapsedTime.
            if (AHistoryItem.BuildCompleted)
            {
                if (AHistoryItem.RunStatus)
                {
                    lblStatus.Text = "Success";
                }
                else
                {
                    lblStatus.Text = "Failed";
                    lblStatus.ForeColor = Color.Red;
                }
                TimeSpan ts = AHistoryItem.ElapsedTime;
                lblElapsed.Text = SolviRia.FinalBuilderServer.Web.Classes.ContentFormatters.FormatTimeSpan(ts);
                lblStartedAt.Text = AHistoryItem.RunStart.ToString();
                lblFinishedAt.Text = AHistoryItem.RunFinish.ToString();
                UserPopupStartedBy.Username = AHistoryItem.StartedBy;

                // The unit test row appears only when at least one test ran. Its link targets this
                // build's ID, URL-encoded.
                if (AHistoryItem.UnitTestTotal > 0)
                {
                    rowUnitTestResults.Visible = true;
                    LabelUnitTestsPassed.Text = AHistoryItem.UnitTestsPassed.ToString();
                    LabelUnitTestsFailed.Text = AHistoryItem.UnitTestsFailed.ToString();
                    HyperLinkUnitTests.NavigateUrl = String.Format("~/BuildLog.aspx?ProjectName={0}&BuildID={1}&Tab=UnitTests", System.Web.HttpUtility.UrlEncode(AProject.Name), System.Web.HttpUtility.UrlEncode(AHistoryItem.BuildID));
                }
            }
        }

        /// <summary>
        /// The order is: running (stopping, terminating or plain), system error, timed out, never
        /// run, terminated, then success or failure. While running, the header becomes "Current
        /// Build".
        /// </summary>
        public void SetLastBuildValues(ProjectDef AProject)
        {
            FailedProjectLabelStatus.Project = AProject.Name;
            lblHeader.Text = "Last Build Results";

            if( AProject.IsRunning )
            {
                // StopRequested is tested first, so a project with both requests shows "Stopping".
                if (AProject.StopRequested)
                {
                    lblStatus.Text = "Stopping";
                    lblStatus.ForeColor = Color.Red;
                }
                else if (AProject.TerminateRequested)
                {
                    lblStatus.Text = "Terminating";
                    lblStatus.ForeColor = Color.Red;
                }
                else
                {
                    lblStatus.Text = "Running";
                    if (!String.IsNullOrEmpty(AProject.LatestStatusMessage))
                        lblStatus.Text += " - " + System.Web.HttpUtility.HtmlEncode(AProject.LatestStatusMessage);
                    lblStatus.ForeColor = Color.Orange;
                }
                // Formatting the start time with ToString gives an empty string if
                // CurrentBuildStartTime holds no value.
                lblStartedAt.Text = AProject.CurrentBuildStartTime.ToString();
                UserPopupStartedBy.Username = AProject.CurrentBuildStartedBy;
                lblElapsed.Text = SolviRia.FinalBuilderServer.Web.Classes.ContentFormatters.FormatTimeSpan( AProject.CurrentBuildElapsedTime );
                SpanElapsed.InnerText = "Elapsed:";
                lblHeader.Text = "Current Build";
                RowFinished.Visible = false;
                return;
            }

            // Error code 14 sets the link text to the invalid-variable message; any other code
            // sets the status label instead. Both paths turn the status red and show the link to
            // the project history.
            if( AProject.LastRunSystemError )
            {
                int errorCode = AProject.LastRunSystemErrorCode;
                switch (errorCode)
                {
                    case 14:
                        HyperLinkError.Text = "An invalid variable was passed to the project.";
                        break;
                    default:
                        lblStatus.Text = "A configuration error occurred.";
                        break;
                }
                lblStatus.ForeColor = Color.Red;
                HyperLinkError.Visible = true;
                HyperLinkError.NavigateUrl = String.Format("~/ProjectHistory.aspx?ProjectName={0}", System.Web.HttpUtility.UrlEncode(AProject.Name));

                return;
            }
            // For a timeout, Stats supply the start time and user, and the elapsed and finish rows
            // are hidden.
            if (AProject.TimedOut)
            {
                lblStatus.Text = "Timed Out";
                lblStatus.ForeColor = Color.Red;
                lblStartedAt.Text = AProject.Stats.LastRunDate.ToString();
                UserPopupStartedBy.Username = AProject.Stats.LastRunStartedBy;
                RowElapsed.Visible = false;
                RowFinished.Visible = false;
                return;
            }
            
            // Stats emptiness is tested only after the running, error and timeout cases, so "Never
            // run" applies to an idle project without recorded stats.
            if (AProject.Stats == null || AProject.Stats.IsEmpty)
            {
                lblStatus.Text = "Never run";
                lblStatus.ForeColor = Color.Black;
                return;
            }

            if (AProject.Stats.LastRunTerminated )
            {
                lblStatus.Text = "Terminated";
                lblStatus.ForeColor = Color.Red;
                lblStartedAt.Text = AProject.Stats.LastRunDate.ToString();
                UserPopupStartedBy.Username = AProject.Stats.LastRunStartedBy;
                RowElapsed.Visible = false;
                RowFinished.Visible = false;
                return;
            }
            // LastRunResult and LastRunFinish are read through .Value. From here on, non-empty,
            // non-terminated stats must carry both, or InvalidOperationException is thrown.
            if (AProject.Stats.LastRunResult.Value)
            {
                lblStatus.Text = "Success";
            }
            else
            {
                lblStatus.Text = "Failed";
                lblStatus.ForeColor = Color.Red;
            }
            
            // Elapsed is finish minus start. Example: a start of 10:00:00 and a finish of 10:12:30
            // pass a 12 min 30 s span to FormatTimeSpan.
            TimeSpan ts = AProject.Stats.LastRunFinish.Value.Subtract(AProject.Stats.LastRunDate.Value);
            lblElapsed.Text = SolviRia.FinalBuilderServer.Web.Classes.ContentFormatters.FormatTimeSpan(ts);
            lblStartedAt.Text = AProject.Stats.LastRunDate.ToString();
            lblFinishedAt.Text = AProject.Stats.LastRunFinish.ToString();
            UserPopupStartedBy.Username = AProject.Stats.LastRunStartedBy;

            // The unit test link uses BuildID=Latest rather than a concrete ID, since these counts
            // describe the most recent run.
            if (AProject.Stats.LastRunUnitTestsTotal > 0)
            {
                rowUnitTestResults.Visible = true;
                LabelUnitTestsPassed.Text = AProject.Stats.LastRunUnitTestsPassed.ToString();
                LabelUnitTestsFailed.Text = AProject.Stats.LastRunUnitTestsFailed.ToString();
                HyperLinkUnitTests.NavigateUrl = String.Format("~/BuildLog.aspx?ProjectName={0}&BuildID=Latest&Tab=UnitTests", System.Web.HttpUtility.UrlEncode(AProject.Name));
            }
        }

        /// <summary>
        /// An empty project name from ProjectPage.GetProjectName gives false without calling the
        /// server. Otherwise the first item of the returned history subset is compared with
        /// buildId, ignoring case, and an empty subset gives false. Each call makes a fresh server
        /// request.
        /// </summary>
        protected bool IsLatestBuild(string buildId)
        {
            string projectName = ProjectPage.GetProjectName(Page);
            if (String.IsNullOrEmpty(projectName))
                return false;

            Build.Log_Manager.Subset<BuildHistoryDef> latestHistory = CommonPage.BuildServer.GetBuildHistory(projectName, true, 1, 1);
            if ((latestHistory.Count > 0) && (String.Equals(latestHistory.Items[0].BuildID, buildId, StringComparison.InvariantCultureIgnoreCase)))
                return true;
            else
                return false;
        }

    }
}
