/*
 * Builds the status page. Each request fetches the server options, rewrites the page header with
 * an auto-refresh interval and sets up the project filter and error log controls. It then lists
 * the filtered projects by loading one build status control per project into a placeholder. On
 * postback, a StartProject or StopProject query value makes the page ask the service to start or
 * stop that project and redirect back to Default.aspx, which skips the listing. When the list is
 * empty under the All filter, the text shown depends on whether the user is signed in and is an
 * admin.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using SolviRia.FinalBuilderServer;
using SolviRia.FinalBuilderServer.Remoting;
using SolviRia.FinalBuilderServer.Web.UserControls;
using SolviRia.FinalBuilderServer.ServerAPI;

namespace SolviRia.FinalBuilderServer.Web
{
    public class _Default : System.Web.UI.Page
    {
        protected System.Web.UI.WebControls.ImageButton imgRefresh;
        protected System.Web.UI.WebControls.HyperLink LinkRssFeed;
        protected System.Web.UI.HtmlControls.HtmlGenericControl DivUserMessage;
        protected UserControls.ucErrorLogStatus ErrorLogStatusControl;
        protected Label lblNoBuilds;
        protected UserControls.ucProjectFilterControl ProjectFilterControl;
        protected PlaceHolder phBuildsGoHere;
        protected Label lblError;

        protected void Page_Load(object sender, System.EventArgs e)
        {
           IFBServerManager remObject = (IFBServerManager)RemotingHelper.CreateProxy(typeof(IFBServerManager));
           ServerOptions options = remObject.GetServerOptions();

           // The whole header is replaced on every load, title and stylesheet link included, and
           // the meta refresh reloads the page every RefreshRate seconds.
           Page.Header.InnerHtml = string.Format(@"<title>FinalBuilder Server - Status</title><link rel=""stylesheet"" type=""text/css"" href=""images/Styles.css"" title=""default"" media=""screen""/><meta http-equiv=""refresh"" content=""{0}""/>", options.Appearance.RefreshRate);
            
            ProjectFilterControl.InitialiseFilters(remObject);
            ErrorLogStatusControl.SetValues(remObject);

            // The refresh reload is a GET and so counts as a first load, which means the message
            // shows again after each refresh.
            if (!IsPostBack && (!string.IsNullOrEmpty(options.Appearance.Message)))
            {
                DivUserMessage.InnerHtml = options.Appearance.Message;
                DivUserMessage.Visible = true;
            }

            // Start and stop act only on postback, so a plain GET with StartProject in the query
            // string just lists the projects.
            if (IsPostBack)
            {
                if (Request.QueryString["StartProject"] != null)
                {
                    string projectName = Request.QueryString["StartProject"].ToString();
                    try
                    {
                        string userName;
                        // For signed-in users, the identity name is looked up so their UserName
                        // can be passed along; anonymous requests use the overload without a user.
                        if (User.Identity.IsAuthenticated)
                        {
                            userName = remObject.GetUser(User.Identity.Name).UserName;
                            remObject.StartProject(projectName, userName);
                        }
                        else
                            remObject.StartProject(projectName);
                    }
                    catch (Exception ex)
                    {
                        lblError.Text = ex.Message;
                        lblError.Visible = true;
                        // On failure the page returns before listing, so only the error label
                        // shows this time.
                        return;
                    }

                    // Redirecting to Default.aspx drops StartProject from the URL, so a later
                    // refresh or postback doesn't start the project again.
                    Response.Redirect("Default.aspx", true);
                    return;
                }

                if (Request.QueryString["StopProject"] != null)
                {
                    string projectName = Request.QueryString["StopProject"].ToString();
                    try
                    {
                        remObject.StopProject(projectName);
                    }
                    catch (Exception ex)
                    {
                        lblError.Text = ex.Message;
                        lblError.Visible = true;
                        return;
                    }
                    Response.Redirect("Default.aspx", true);
                    return;
                }
            }

            // list available projects
            ProjectCollection projects;

            try
            {
                projects = remObject.GetProjectCollection(ProjectFilterControl.GetFilterWithData(), Request.IsAuthenticated);
            }
            catch (Exception ex)
            {
                 ErrorHandler.HandleError("Default.aspx - GetProjectCollection", ex, this);
                 return;
            }

            try
            {
                foreach (ProjectDef project in projects)
                    AddBuildProjectToTable(project);

                // With any filter other than All, an empty result just clears lblNoBuilds. The
                // brace-less nesting binds the first else to the IsAuthenticated check and the
                // last else to the outer condition.
                if (projects.Count < 1 && ProjectFilterControl.CurrentFilter == ProjectFilterManager.Filters["All"])
                    if (Request.IsAuthenticated)
                    {
                        lblNoBuilds.Text = "No builds defined. ";
                        if (CurrentUser.GetIsAdmin(this))
                            lblNoBuilds.Text = lblNoBuilds.Text + " To define a new build <a href=\"ProjectEdit.aspx?Add=true\">click here</a><br/>";
                        else
                            lblNoBuilds.Text = lblNoBuilds.Text + "Only Administrators can create new builds.<br/>";
                    }
                    else
                        lblNoBuilds.Text = "No public builds to view.  Please log on to view the status of your builds.";
                else
                    lblNoBuilds.Text = "";
            }
            catch (Exception ex)
            {
                ErrorHandler.HandleError("Default.aspx - listing build projects", ex, this);
            }
        }

        private void AddBuildProjectToTable(ProjectDef project)
        {
            ucBuildStatusControl buildControl;

            buildControl = (ucBuildStatusControl)this.LoadControl("./UserControls/ucBuildStatusControl.ascx");

            if (buildControl == null)
                throw new Exception("Error loading Build Status custom control");
            
            buildControl.SetValues(project);

            // Controls are added in the order the collection yields projects, so the page follows
            // the service's order.
            phBuildsGoHere.Controls.Add(buildControl);
        }

        protected void imgRefresh_Click(object sender, System.Web.UI.ImageClickEventArgs e)
        {
        }
    }
}
