using System.Web;
using System.Web.UI;
using SolviRia.FinalBuilderServer.ServerAPI;
using SolviRia.FinalBuilderServer.ServerAPI.Exceptions;

namespace SolviRia.FinalBuilderServer.Web.Classes
{
    /// <summary>
    /// Base class for all pages that access project level resources
    /// </summary>
    public class ProjectPage : CommonPage, IProjectPage
    {
        /// <summary>
        /// Gets the project specified by the current project name
        /// </summary>
        /// <returns>Project definition matching project name</returns>
        protected internal ProjectDef GetProject()
        {
            // Save the project name
            var projectName = ProjectName;

            // If a project is specified
            if (!string.IsNullOrEmpty(projectName))
            {
                // Attempt to get the requested information
                try
                {
                    // Pass through to the build server and get the project information
                    return GetProject(AuthenticationToken, projectName);
                }
                catch (ProjectNotAccessibleException)
                {
                    // Get the current URL
                    var returnURL = HttpUtility.UrlEncode(Request.Url.PathAndQuery);

                    // Redirect to the login page
                    Response.Redirect("~/Login.aspx?ReturnURL=" + returnURL, true);
                }
                catch (ProjectNotFoundException)
                {
                    // Return null indicating project not specified
                    return null;
                }
            }
            // Reached when the name is empty and the page allows that, so callers must handle
            // null.
            return null;
        }

        /// <summary>
        /// Gets the current client authentication status
        /// </summary>
        /// <returns>Client authentication information</returns>
        internal override Management.Authentication.ClientAuthentication GetAuthentication()
        {
            // May redirect to the login page when the project is not accessible.
            var project = GetProject();
            // With no project, the authentication carries only the token and a null project ID.
            return new Management.Authentication.ClientAuthentication(AuthenticationToken, project != null ? project.ProjectID : null);
        }

        /// <summary>
        /// Project name provided by the query string
        /// </summary>
        public string ProjectName
        {
            get
            {
                // The query string is read on every access, and an empty value on a page that does
                // not allow it redirects to Default.aspx.
                return GetProjectName(this);
            }
        }

        /// <summary>
        /// Return URL to redirect to in case of permission problems
        /// </summary>
        protected string ReturnURL
        {
            get
            {
                // Encoded so names containing spaces, ampersands or other reserved characters
                // arrive as one query string value.
                return "~/ProjectEdit.aspx?ProjectName=" + HttpUtility.UrlEncode(ProjectName);
            }
        }

        /// <summary>
        /// Gets the project name from the query string of a Page instance
        /// </summary>
        /// <param name="aPage">Page instance to extract the query string from</param>
        /// <returns>Project name that was extracted</returns>
        internal static string GetProjectName(Page aPage)
        {
            // Extract the project name from the query string
            var projectName = aPage.Request.QueryString["ProjectName"];

            // If we have our own type, check if the project name is empty
            if (string.IsNullOrEmpty(projectName) && aPage is ProjectPage && !((ProjectPage)aPage).AllowEmptyProjectName)
            {
                // Redirect to the main page
                aPage.Response.Redirect("~/Default.aspx");
            }

            // Return the value of the query string
            return projectName;
        }

        /// <summary>
        /// Allow a empty project name
        /// </summary>
        protected virtual bool AllowEmptyProjectName
        {
            get
            {
                // Overriding this to true lets a page load without a project name; by default both
                // GetProjectName and OnLoad redirect to Default.aspx when it is empty.
                return false;
            }
        }

        /// <summary>
        /// Handles checking for a project name when necessary
        /// </summary>
        /// <param name="e">Event arguments that were passed to this instance</param>
        protected override void OnLoad(System.EventArgs e)
        {
            // Call the inherited event handler
            base.OnLoad(e);

            // Check if we are checking the project name and the project name is missing
            if (!AllowEmptyProjectName && string.IsNullOrEmpty(ProjectName))
            {
                // Redirect to the main page
                Response.Redirect("~/Default.aspx");
            }
        }
    }
}
