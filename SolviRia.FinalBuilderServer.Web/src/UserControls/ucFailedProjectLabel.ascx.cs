/*
 * Shows a failure marker for one project. The whole control hides itself unless the project exists
 * and its status is Failure. Otherwise it links to the responsibility page and switches its icon
 * depending on whether anyone has taken responsibility.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using SolviRia.FinalBuilderServer.ServerAPI;
using SolviRia.FinalBuilderServer.Web.Classes;

namespace SolviRia.FinalBuilderServer.Web.UserControls
{
	public partial class ucFailedProjectLabel : CommonUserControl
	{
		private string _project;

		protected void Page_Load(object sender, EventArgs e)
		{
			var project = CommonPage.GetProject(CommonPage.AuthenticationToken, _project);

			if ((project != null) && (project.Status == ProjectStatus.Failure))
			{
				// Server.UrlEncode keeps names with spaces or '&' intact in the query string; for
				// example, "My Build" becomes "My+Build".
				HyperLinkResponsibleUser.NavigateUrl = String.Format("~/ProjectFailureResponsibility.aspx?ProjectName={0}", 
					Server.UrlEncode(project.Name));

				if (project.FailureResponsibility == null)
				{
					ImageResponsibleUser.ImageUrl = "~/Images/NoResponsibleUser.gif";
					ImageResponsibleUser.ToolTip = "No one has been set to be responsible for the build";
					FloatingProjectResponsiblity.Visible = false;
				}
				else
				{
					FloatingProjectResponsiblity.Visible = true;

					ImageResponsibleUser.ImageUrl = "~/Images/ResponsibileUser.gif";
					ImageResponsibleUser.ToolTip = String.Empty;
				}
			}
			else
				this.Visible = false;
		}

		#region Public Properties
		/// <summary>
		/// Setting the name also hands it to the embedded details control, so both look up the same
		/// project.
		/// </summary>
		public string Project
		{
			get { return _project; }
			set
			{
				_project = value;
				FailureDetails.Project = value;
			}
		}
		#endregion
	}
}
