/*
 * Builds a project metrics page. On first load it fills a date range from the project's build
 * history. Then, on every request, it reads that range and the show-failed checkbox back from the
 * form, writes a summary into the builds link, and adds one MetricCategoryControl per metric
 * category to a placeholder. The two date text boxes are the shared state, and the click handler
 * only re-parses them to keep the calendar pickers in step.
 */
using System;
using System.Web.UI;
using System.Web.UI.WebControls;
using SolviRia.FinalBuilderServer.Web.Classes;
using SolviRia.FinalBuilderServer.ServerAPI;
using SolviRia.FinalBuilderServer.Build;
using SolviRia.FinalBuilderServer.Management.Roles;

using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Web.Security;
using SolviRia.FinalBuilderServer.Remoting;
using SolviRia.FinalBuilderServer.Web.UserControls.Metrics;


namespace SolviRia.FinalBuilderServer.Web
{
    public partial class Metrics : ProjectPage
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            if (!IsPostBack)
            {
                LabelProjectName.Text = ProjectName;

                // These defaults stay when the project has no builds: the month up to today.
                DateTime toDate = DateTime.Now.Date, fromDate = DateTime.Now.Date.AddMonths(-1);
                // Asks for a single history item; when any build exists, its start time ends the
                // range.
                var lastBuild = Classes.CommonPage.BuildServer.GetBuildHistory(ProjectName, true, 1, 1);
                if (lastBuild.Count > 0)
                {
                    toDate = lastBuild.Items[0].RunStart;
                    // With only one build, the first and last build are the same, so the range
                    // covers a single day.
                    if (lastBuild.TotalCount == 1)
                        fromDate = lastBuild.Items[0].RunStart;
                    else
                    {
                        // History is paged newest first with one item per page here, so page
                        // TotalCount holds the oldest build; with 5 builds that is page 5.
                        var firstBuild = Classes.CommonPage.BuildServer.GetBuildHistory(ProjectName, true, lastBuild.TotalCount, 1);
                        if (firstBuild.Count > 0)
                            fromDate = firstBuild.Items[0].RunStart;
                    }
                }

                CalendarExtenderFromBuild.SelectedDate = fromDate;
                CalendarExtenderToBuild.SelectedDate = toDate;

                // Later requests read the range back from this text with DateTime.TryParse,
                // falling back to the default month when parsing fails.
                TextBoxFromBuild.Text = fromDate.ToString("MMMM d, yyyy");
                TextBoxToBuild.Text = toDate.ToString("MMMM d, yyyy");
            }

            // This part also runs on postbacks, because controls added with LoadControl are not
            // kept between requests and must be rebuilt each time from the current form values.
            MetricCategories metricCategories = Classes.CommonPage.BuildServer.GetMetricCategories(ProjectName);

            DateTime fromDateParse;
            if (!DateTime.TryParse(TextBoxFromBuild.Text, out fromDateParse))
                fromDateParse = DateTime.Now.Date.AddMonths(-1);

            DateTime toDateParse;
            if (!DateTime.TryParse(TextBoxToBuild.Text, out toDateParse))
                toDateParse = DateTime.Now.Date;

            // Same-day ranges get the single-date wording. When failed builds are shown the
            // qualifier is an empty string; otherwise " successful" is inserted.
            if (fromDateParse.Date == toDateParse.Date)
                HyperlinkBuilds.Text = string.Format("{0} builds on {1}.", CheckBoxShowFailed.Checked ? string.Empty : " successful"
                , fromDateParse.ToString("MMMM d, yyyy"));
            else
                HyperlinkBuilds.Text = string.Format("{0} builds between {1} and {2}.", CheckBoxShowFailed.Checked ? string.Empty : " successful"
                    , fromDateParse.ToString("MMMM d, yyyy"), toDateParse.ToString("MMMM d, yyyy"));

            if (metricCategories.Count > 0)
            {
                PanelNoMetrics.Visible = false;
                foreach (string category in metricCategories)
                {
                    // If the loaded control is of another type, 'as' yields null and that category
                    // is skipped.
                    var categoryControl = LoadControl("~/UserControls/Metrics/MetricCategoryControl.ascx") as MetricCategoryControl;
                    if (categoryControl != null)
                    {
                        categoryControl.CategoryId = category;
                        categoryControl.ProjectName = ProjectName;
                        categoryControl.IncludeFailed = CheckBoxShowFailed.Checked;
                        categoryControl.FromDate = fromDateParse;
                        categoryControl.ToDate = toDateParse;
                        PlaceholderCategories.Controls.Add(categoryControl);
                    }
                }
            }
            else
                PanelNoMetrics.Visible = true;
        }

        /// <summary>
        /// Page_Load runs before this handler and has already built the categories from the same
        /// text, so this only moves the calendar pickers to the typed dates, using the same
        /// fallbacks.
        /// </summary>
        protected void LinkButtonShowBuilds_Click(object sender, EventArgs e)
        {
            DateTime fromDateParse;
            if (!DateTime.TryParse(TextBoxFromBuild.Text, out fromDateParse))
                fromDateParse = DateTime.Now.Date.AddMonths(-1);

            DateTime toDateParse;
            if (!DateTime.TryParse(TextBoxToBuild.Text, out toDateParse))
                toDateParse = DateTime.Now.Date;

            CalendarExtenderFromBuild.SelectedDate = fromDateParse;
            CalendarExtenderToBuild.SelectedDate = toDateParse;
        }
    }
}
