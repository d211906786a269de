using System;
using System.Drawing;
using SolviRia.FinalBuilderServer.Engine;
using SolviRia.FinalBuilderServer.ServerAPI.Exceptions;
using SolviRia.FinalBuilderServer.Web.Classes;

namespace SolviRia.FinalBuilderServer.Web
{
    /// <summary>
    /// Handles the builder queue display
    /// </summary>
    public partial class BuildQueue : CommonPage
    {
        private BuildQueueItem[] _queuedItems;
        private TimeSpan? _maxDelay;

        /// <summary>
        /// Called when a new page load is required
        /// </summary>
        /// <param name="sender">Object that sent this event</param>
        /// <param name="e">Arguments that supplied with this event</param>
        protected void Page_Load(object sender, EventArgs e)
        {
            // Bind the current build queue
            BindBuildQueueItem();
        }

        private void BindBuildQueueItem()
        {
            // Get the current build queues items
            _queuedItems = BuildServer.GetQueuedBuilds(GetAuthentication());

            if (_queuedItems.Length == 0)
            {
                RepeaterQueued.Visible = false;
                DivNoBuilds.Visible = true;
            }
            else
            {
                DivNoBuilds.Visible = false;
                RepeaterQueued.Visible = true;
                RepeaterQueued.DataSource = _queuedItems;
                RepeaterQueued.DataBind();
            }
        }

        /// <summary>
        /// Clears the build queue
        /// </summary>
        /// <param name="sender">Object that sent the event</param>
        /// <param name="e">Arguments for the event</param>
        protected void LinkButtonClear_Click(object sender, EventArgs e)
        {
            // Pass this command through to the build server
            BuildServer.ClearBuildQueue();

            // Redirect to this page
            Response.Redirect("~/BuildQueue.aspx", true);
        }

        /// <summary>
        /// Handles the refresh image click event
        /// </summary>
        /// <param name="sender">Object that sent the event</param>
        /// <param name="e">Arguments for the event</param>
        protected void ImageButtonRefresh_Click(object sender, System.Web.UI.ImageClickEventArgs e)
        {
            // Rebind the build queue
            BindBuildQueueItem();
        }

        /// <summary>
        /// Gets the item color for the specified data item
        /// </summary>
        /// <param name="dataItem">Data item to check colour for</param>
        /// <returns>Colour of the specified data item</returns>
        protected Color GetItemColor(object dataItem)
        {
            // Convert the data item into a Build queue item
            BuildQueueItem queueItem = dataItem as BuildQueueItem;

            // Cache the current time
            var now = DateTime.Now;

            // If we have a queue item and the queued items was not null
            if (queueItem != null && _queuedItems != null)
            {
                // Check if we have not computed the top of the range
                if (!_maxDelay.HasValue)
                {
                    // Pull the last item
                    BuildQueueItem last = _queuedItems[_queuedItems.Length - 1];

                    // Extract the max delay
                    _maxDelay = now > last.QueuedDate.Add(last.Delay) ? TimeSpan.Zero : (last.QueuedDate.Add(last.Delay) - now);
                }

                // If the build is off schedule or the duration has expired
                if (_maxDelay == TimeSpan.Zero || now > queueItem.QueuedDate.Add(queueItem.Delay))
                {
                    // Return the brightest colour
                    return GetColorByComparison(0);
                }
                else
                {
                    // Compute the time left until the build starts
                    TimeSpan comparableValue = queueItem.QueuedDate.Add(queueItem.Delay) - now;

                    // Get the comparable value to the maximum
                    double comparisonValue = comparableValue.TotalSeconds / _maxDelay.Value.TotalSeconds;

                    // Get a colour based on the comparison value
                    return GetColorByComparison(comparisonValue);
                }
            }
            
            return Color.Black;
        }

        private static Color GetColorByComparison(double comparison)
        {
            // Return a color based on the comparison
            return Color.FromArgb(0, Math.Max(0, 200 - (int)(200.0 * comparison)), 0);
        }

        /// <summary>
        /// Handles the click event on the return button
        /// </summary>
        /// <param name="sender">Object that sent this event</param>
        /// <param name="e">Arguments that were sent with this event</param>
        protected void ButtonReturn_Click(object sender, EventArgs e)
        {
            // Redirect to the return URL
            Response.Redirect(ReturnUrl, true);
        }

        /// <summary>
        /// Gets the return URL requested
        /// </summary>
        /// <returns>Return URL requested by this request</returns>
        private string ReturnUrl
        {
            get
            {
                // Check if we have a return URL encoded in the query string
                if (!string.IsNullOrEmpty(Request.QueryString["ReturnUrl"]))
                {
                    string returnUrl = System.Web.HttpUtility.UrlDecode(Request.QueryString["ReturnUrl"]);
                    if (IsLocalUrl(returnUrl))
                    {
                        return returnUrl;
                    }
                    return "~/Default.aspx";
                }
                else
                {
                    // Default the return URL
                    return "~/Default.aspx";
                }
            }
        }

        private static bool IsLocalUrl(string url)
        {
            string path = url.StartsWith("~") ? url.Substring(1) : url;
            if (path.StartsWith("//") || path.StartsWith("/\\") || path.StartsWith("\\"))
            {
                return false;
            }
            Uri relative;
            return Uri.TryCreate(path, UriKind.Relative, out relative);
        }

        /// <summary>
        /// Handles the timer tick event
        /// </summary>
        /// <param name="sender">Object that sent the event</param>
        /// <param name="e">Arguments that were sent with the event</param>
        protected void TimerProjects_Tick(object sender, EventArgs e)
        {

        }
    }
}
