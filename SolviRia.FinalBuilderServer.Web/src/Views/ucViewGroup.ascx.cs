/*
 * User control that wraps one view of projects under an optional group heading. The caller sets
 * GroupName, View and Projects, then calls Bind. Bind writes the heading with a tally of project
 * statuses and inserts the view's control into the placeholder.
 */
using System.Collections.Generic;
using System.Web;
using System.Web.UI.WebControls;
using SolviRia.FinalBuilderServer.ServerAPI;

namespace SolviRia.FinalBuilderServer.Web.Views
{
    public partial class ucViewGroup : System.Web.UI.UserControl
    {                
        public string GroupName { get; set; }
        public IView View { get; set; }
        public IEnumerable<ProjectDef> Projects { get; set; }

        /// <summary>
        /// Does nothing unless View is also a Control. In that case the header text is left unset
        /// as well.
        /// </summary>
        public void Bind()
        {
            var control = View as System.Web.UI.Control;
            if(control != null)
            {
                string ratio = GetSuccessToFailedRatio();
                // An empty group name drops the whole heading, tally included. A non-empty name is
                // HTML-encoded inside a toggle link.
                if (!string.IsNullOrEmpty(GroupName))
                    LiteralProjectGroupHeader.Text = "<h2><a href=\"#\" class=\"toggleStatus\">" + HttpUtility.HtmlEncode(GroupName) + "</a> " + ratio + "</h2>";
                else
                    LiteralProjectGroupHeader.Text = string.Empty;
                PlaceHolderView.Controls.Add(control);
            }
        }

        /// <summary>
        /// Only Success, Failure and Running are counted, and any other status is ignored. A null
        /// Projects gives all zeros. For example, two successes and one failure render as "2
        /// success : 1 failure : 0 running".
        /// </summary>
        private string GetSuccessToFailedRatio()
        {
            int success = 0;
            int failed = 0;
            int running = 0;

            if (Projects != null)
            {
                foreach (var project in Projects)
                {
                    if (project.Status == ProjectStatus.Success)
                        success++;
                    else if (project.Status == ProjectStatus.Failure)
                        failed++;
                    else if (project.Status == ProjectStatus.Running)
                        running++;
                }
            }

            return string.Format(@"<div class=""inHeading""> [<span style=""color: Green"">{0} success</span> : <span style=""color: Red"">{1} failure</span> : <span style=""color: Blue"">{2} running</span>]</div>",success,failed,running);
        }
    }
}
