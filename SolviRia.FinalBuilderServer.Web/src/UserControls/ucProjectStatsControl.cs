/*
 * Fills labels and bar images with a project's build statistics: the time since its last build,
 * the total, success and failure counts, and the success percentage. Nothing is changed when the
 * project has no stats or they are empty.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using SolviRia.FinalBuilderServer.ServerAPI;
using SolviRia.FinalBuilderServer.Web.Classes;

namespace SolviRia.FinalBuilderServer.Web.UserControls
{
    public class ucProjectStatsControl : UserControl
    {
        protected Label lblTotalBuilds;
        protected Label lblSuccessfulBuilds;
        protected Image imgSuccess;
        protected Label lblFailedBuilds;
        protected Image imgFailure;
        protected Label lblSuccessRatio;
        protected Image imgRatioSuccess;
        protected Image imgRatioFailure;
        protected Label lblTimeSinceLastBuild;

        protected void Page_Load(object sender, EventArgs e)
        {

        }

        public void SetValues( ProjectDef project )
        {
			if(project.Stats != null && !project.Stats.IsEmpty)
			{
				TimeSpan tmsp;
				// Counts from the finish time when it is later than the start time, and otherwise
				// from the start time. For example, a start at 10:00, a finish at 10:05 and now
				// 11:00 give 55 minutes.
				if ((project.Stats.LastRunFinish != null && project.Stats.LastRunDate != null) && (project.Stats.LastRunFinish > project.Stats.LastRunDate))
				    tmsp = DateTime.Now.Subtract((DateTime)project.Stats.LastRunFinish);
				else
					tmsp = DateTime.Now.Subtract((DateTime)project.Stats.LastRunDate);
				lblTimeSinceLastBuild.Text = ContentFormatters.FormatTimeSpan(tmsp);



				int total = project.Stats.TotalFailed + project.Stats.TotalSuccess;
				// With no finished builds the count labels and bars keep their previous values,
				// which avoids dividing by zero.
				if(total > 0)
                { 
                    lblTotalBuilds.Text = total.ToString();

                    // Integer division truncates, so 2 successes out of 3 builds give 66%.
                    int percentSuccess = ((project.Stats.TotalSuccess * 100) / total);
                    lblSuccessRatio.Text = percentSuccess.ToString() + "%";


                    lblFailedBuilds.Text = project.Stats.TotalFailed.ToString();
					lblSuccessfulBuilds.Text = project.Stats.TotalSuccess.ToString();
					// Widths are in pixels and each is truncated on its own, so 1 failure in 3
					// gives 33 and 66, a total of 99 rather than 100.
					imgFailure.Width = new Unit((project.Stats.TotalFailed * 100) / total);
					imgSuccess.Width = new Unit(percentSuccess);

                    imgRatioFailure.Width = imgFailure.Width;
                    imgRatioSuccess.Width = imgSuccess.Width;

                    

                }
			}
			
			
			

			
        }
    }
}
