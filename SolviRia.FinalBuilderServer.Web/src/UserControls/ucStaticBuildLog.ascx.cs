using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using SolviRia.FinalBuilderServer.Web.Classes;
using SolviRia.FinalBuilderServer.ServerAPI;
using System.Text.RegularExpressions;

namespace SolviRia.FinalBuilderServer.Web.UserControls
{
    public partial class ucStaticBuildLog : CommonUserControl
    {
        #region Inner Types & Data

        private static readonly Regex _startGroupMessageExpression = new Regex(
             "@STARTGROUP@\\d*@",
            RegexOptions.Compiled);

        private static readonly Regex _endGroupMessageExpression = new Regex(
            "@ENDGROUP",
            RegexOptions.Compiled);
        #endregion Inner Types & Data

        #region Private Fields

        /// <summary>
        /// Holds the name of the project owning the build log to render.
        /// </summary>
        private string _projectName;

        /// <summary>
        /// Holds the identifier of the build to render.
        /// </summary>
        private string _buildId;

        #endregion

        #region Page Event Handlers

        protected void Page_Load(object sender, EventArgs e)
        {
            // showHide toggles one row. domCollapseAll shows all rows when passed 1 and hides them
            // for any other value, but only rows whose id starts with "msg". The stylesheet output
            // must use that id prefix.
            string scriptBlock =
            @"
                function showHide(rowId){
                    if (document.getElementById) {
                      var obj=document.getElementById(rowId);
              
	                    if(obj.style.display=='none') {
                        obj.style.display='table-row'
                      } else {
	                      obj.style.display='none';
                      }
                    }
                  }

                  function domCollapseAll(show) {
	                  if (document.getElementById) {
                      var rows = document.getElementsByTagName('tr');
              
		                  for (i=0; i < rows.length; i++) {
                        var row = rows.item(i);
                
                        if (row.id && row.id.substring(0, 3) == 'msg') {
			                    if (show == 1) {
                            row.style.display='table-row';
			                    }
			                    else {
                            row.style.display='none';
			                    }
                        }
		                  }
	                  }
                  }
";

            // A fixed type and key mean the script is emitted once, even with several instances of
            // this control on a page.
            Page.ClientScript.RegisterClientScriptBlock(
                typeof(ucStaticBuildLog),
                "ShowHideMessages",
                scriptBlock,
                true);
        }

        #endregion Page Event Handlers

        #region Public Properties

        /// <summary>
        /// Gets or sets the name of the project.
        /// </summary>
        public String ProjectName
        {
            get { return _projectName; }
            set { _projectName = value; }
        }


        /// <summary>
        /// Gets or sets the identifier of the build to render the log for.
        /// </summary>
        public String BuildId
        {
            get { return _buildId; }
            set { _buildId = value; }
        }

        #endregion Public Properties

        #region Methods

        /// <summary>
        /// Renders a static build log.
        /// </summary>
        public void RenderLog()
        {
            // Nothing is rendered unless both values are set. The literal then keeps whatever text
            // it already had.
            if (!String.IsNullOrEmpty(ProjectName) && !String.IsNullOrEmpty(BuildId))
            {
                LiteralStaticLog.Text = GetBuildLog(ProjectName, BuildId);
            }
        }


        /// <summary>
        /// Returns the build log for the build in the specified project.
        /// </summary>
        /// <param name="projectName">Name of the project.</param>
        /// <param name="buildId">Identifier of the build.</param>
        /// <returns>An HTML representation of the log.</returns>
        private string GetBuildLog(string projectName, string buildId)
        {
            ProjectDef project = CommonPage.GetProject(
                CommonPage.AuthenticationToken,
                projectName);

            // The cache key holds the length of the project name, the project name and the build id.
            String cacheKey = String.Concat("StaticBuildLog:", projectName.Length, ":", projectName, ":", buildId);
            if (Page.Cache[cacheKey] == null)
            {
                string log = CommonPage.BuildServer.GetEntireBuildLog(ProjectName, BuildId);

                log = _startGroupMessageExpression.Replace(log, string.Empty);
                log = _endGroupMessageExpression.Replace(log, string.Empty);

                string transformed = XmlTransform.TransformXML(
                    log,
                    Page.Theme,
                    "StaticBuildLog.xsl");

                // Don't cache incomplete builds, information is missing.
                if (project.IsRunning)
                    return transformed;

                // The expiration is sliding: the entry stays cached as long as it is read at least
                // once every 30 minutes.
                Page.Cache.Add(
                    cacheKey,
                    transformed,
                    null,
                    System.Web.Caching.Cache.NoAbsoluteExpiration,
                    TimeSpan.FromMinutes(30),
                    System.Web.Caching.CacheItemPriority.Normal,
                    null);
            }

            // The result is read back from the cache, so a hit and a fresh add follow the same
            // path.
            return Page.Cache[cacheKey] as string;
        }

        #endregion Methods
    }
}
