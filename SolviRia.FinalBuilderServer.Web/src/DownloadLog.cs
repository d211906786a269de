/*
 * Shows the static build log for one project build. Page_Load resolves the build through BuildID
 * and sends the visitor to the home page when no build is found, or when the visitor is anonymous
 * and the server options hide logs from anonymous users. Otherwise it passes the project and build
 * to the log control and has it render.
 */
namespace SolviRia.FinalBuilderServer.Web
{
  using System;
  using System.Web;
  using System.Web.UI;
  using System.Web.UI.HtmlControls;
  using System.Web.UI.WebControls;
  using SolviRia.FinalBuilderServer.Build;
  using SolviRia.FinalBuilderServer.ServerAPI;
  using SolviRia.FinalBuilderServer.Web.Classes;
  using SolviRia.FinalBuilderServer.Web.UserControls;

  public class DownloadLog : ProjectPage
  {
    protected HtmlForm form1;
    protected ucStaticBuildLog StaticLogControl;

    protected void Page_Load(object sender, System.EventArgs e)
    {
      ServerOptions options = BuildServer.GetServerOptions();
      bool hideLog = options.Project.HideLogFromAnonymousUsers;

      var buildId = BuildID;

      if (string.IsNullOrEmpty(buildId))
      {
        // Passing true ends the response, so nothing below runs without a build id.
        Response.Redirect("~/Default.aspx", true);
      }

      if (!User.Identity.IsAuthenticated)
      {
        if (hideLog)
        {
          Response.Redirect("~/Default.aspx", true);
        }
      }

      // set the title
      this.Title = ProjectName + " Log";

      // render
      StaticLogControl.ProjectName = ProjectName;
      StaticLogControl.BuildId = buildId;
      StaticLogControl.RenderLog();
    }

    protected string BuildID
    {
      get
      {
        var buildIdStr = Request.QueryString["BuildID"];
        // A missing value or "Latest" skips validation and falls through to the newest build.
        if (!string.IsNullOrEmpty(buildIdStr) && !string.Equals(buildIdStr, "Latest", StringComparison.InvariantCultureIgnoreCase))
        {
          // make sure its the correct encoding
          var value = HttpUtility.UrlDecode(Request.QueryString["BuildID"]);

          // make sure its valid
          try
          {
            // The value is returned only when the server finds this build for the project; an
            // unknown id falls back to the latest build, while an exception returns null and makes
            // Page_Load redirect.
            var buildIndex = BuildServer.GetBuildHistoryItem(this.ProjectName, value);
            if (buildIndex != null)
            {
              return value;
            }
          }
          catch
          {
            return null;
          }
        }

        // fall back to the latest build
        if (ViewState["BuildID"] == null)
        {
          // The newest build id is kept in ViewState, so later reads during postbacks skip this
          // server call; with no history the property returns null.
          var history = BuildServer.GetBuildHistory(this.ProjectName, false, 1, 1);

          if (history.Count > 0)
          {
            ViewState["BuildID"] = history.Items[0].BuildID;
          }
        }

        return ViewState["BuildID"] as string;
      }
    }
  }
}
