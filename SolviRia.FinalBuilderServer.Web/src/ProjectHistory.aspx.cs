using System;
using System.Web.UI.WebControls;
using SolviRia.FinalBuilderServer.Web.Classes;

namespace SolviRia.FinalBuilderServer.Web
{
    /// <summary>
    /// The project's build history, newest first; each build links to its log.
    /// </summary>
    public class ProjectHistory : ProjectPage
    {
        protected GridView GridViewHistory;

        protected void Page_Load(object sender, EventArgs e)
        {
            GridViewHistory.DataSource = BuildServer.GetBuildHistory(ProjectName, false, 1, 100).Items;
            GridViewHistory.DataBind();
        }
    }
}
