/*
 * Backs the admin project list. Non-admins are redirected to Default.aspx, and admins get every
 * project from the build service bound to a grid. Editing a row stores that row's project name in
 * session under EditProject and moves to ProjectEdit.aspx. Deleting a row asks the service to
 * delete that project and reloads this page. The Get…Text helpers are called from the grid's
 * templates to turn bound values into display text.
 */
using System;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using SolviRia.FinalBuilderServer.Remoting;
using SolviRia.FinalBuilderServer.Web;
using SolviRia.FinalBuilderServer.ServerAPI;

namespace SolviRia.FinalBuilderServer.Web
{
    public class Projects : System.Web.UI.Page
    {
        protected GridView GridView1;
        protected Label lblError;
        protected ImageButton ImageButton1;
        protected LinkButton LinkButton1;
        protected HyperLink HyperLinkManageProjectFiles;

        protected void Page_Load(object sender, System.EventArgs e)
        {
            if (!this.Page.IsPostBack)
            {
                // The admin check runs only on the first load, and the redirect with true ends the
                // response, so no projects are fetched for non-admins.
                if (!CurrentUser.GetIsAdmin(this))
                    Response.Redirect("Default.aspx", true);

                try
                {
                    IFBServerManager remObject = (IFBServerManager)RemotingHelper.CreateProxy(typeof(IFBServerManager));

                    ProjectCollection projects = remObject.GetProjectCollection("All", true);
                    GridView1.DataSource = projects;
                    GridView1.DataBind();
                }
                catch (Exception ex)
                {
                    ErrorHandler.HandleError("Projects.aspx - GetProjectCollection", ex, this);
                }
            }
        }

        protected void GridView1_RowEditing(object sender, GridViewEditEventArgs e)
        {
            // The row's data key is taken as the project name and handed to ProjectEdit.aspx
            // through session rather than the query string.
            string projectName = GridView1.DataKeys[e.NewEditIndex].Value as string;
            Session.Add("EditProject", projectName);
            Response.Redirect("ProjectEdit.aspx", true);
        }

        protected void GridView1_RowDeleting(object sender, GridViewDeleteEventArgs e)
        {
            try
            {
                IFBServerManager remObject = (IFBServerManager)RemotingHelper.CreateProxy(typeof(IFBServerManager));

                try
                {
                    string projectName = GridView1.DataKeys[e.RowIndex].Value as string;

                    remObject.DeleteProject(projectName);
                    // Redirecting back to this page rebinds the grid from the service without the
                    // deleted project. Passing false keeps a thread abort from reaching the catch
                    // below.
                    Response.Redirect("Projects.aspx", false);
                }
                catch (Exception ex)
                {
                    this.lblError.Text = "Error deleting project : " + ex.Message;
                }
            }
            catch (Exception ex)
            {

                ErrorHandler.HandleError("Projects.aspx - Delete Project", ex, this);
            }
        }

        protected string GetLastRunText(object lastresult)
        {
            if (lastresult != null)
            {
                bool bVal;
                // TryParse leaves bVal false when the text isn't a boolean, so an unparsable last
                // result shows as Failure, while null shows nothing.
                bool.TryParse(lastresult.ToString(), out bVal);

                if (bVal)
                    return @"<font style=""color:Green"">Success</font>";
                else
                    return @"<font style=""font-weight:bold; color:Red"">Failure</font>";
            }
            else
                return "";
        }

        protected string GetIsPublicText(object publicobj)
        {
            bool bVal;
            // Text that doesn't parse as a boolean counts as No.
            bool.TryParse(publicobj.ToString(), out bVal);

            if (bVal)
                return @"Yes";
            else
                return @"No";
        }

        protected string GetIsRunningText(object running)
        {
            bool bVal;
            bool.TryParse(running.ToString(), out bVal);

            if (bVal)
                return @"<font style=""font-weight:bold; color:Orange"">Running</font>";
            else
                return @"Idle";
        }
    }
}
