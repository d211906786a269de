/*
 * Shows who has taken responsibility for a project's failure, or a placeholder panel when no one
 * has. UpdateDetails runs on every load and is public, so it can also be called again later in the
 * request. If the project cannot be loaded, both panels stay as the markup declares them.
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
	public partial class ucProjectFailureResponsibilityDetails : CommonUserControl
	{
		private string _project;

		protected void Page_Load(object sender, EventArgs e)
		{
			UpdateDetails();
		}

		private void SetCurrentDetails(ProjectDef project)
		{
			var responsiblity = project.FailureResponsibility;
			// Shows the user's full name when the username belongs to a known user, otherwise the
			// raw username; both are HTML-encoded.
			if (CommonPage.Users.Exists(responsiblity.Username))
			{
				var user = CommonPage.Users.GetUser(responsiblity.Username);
				LabelResponsibleUser.Text = HttpUtility.HtmlEncode(user.FullName);
			}
			else
				LabelResponsibleUser.Text = HttpUtility.HtmlEncode(responsiblity.Username);

			// Encoding runs before newlines are replaced, so user text is escaped while the
			// inserted break tags stay as markup. For example, "a<b", a newline, then "c" renders
			// as a&lt;b</br>c.
			LabelComment.Text = HttpUtility.HtmlEncode(responsiblity.Comment).Replace(Environment.NewLine, "</br>");
		}

		public void UpdateDetails()
		{
			var project = CommonPage.GetProject(CommonPage.AuthenticationToken, _project);

			if (project != null)
			{
				bool isResponsible = project.FailureResponsibility != null;

				PanelCurrentResponsibility.Visible = isResponsible;
				PanelNoResponsibility.Visible = !isResponsible;

				if (isResponsible)
					SetCurrentDetails(project);
			}
		}

		#region Public Properties
		public string Project
		{
			get { return _project; }
			set { _project = value; }
		}
		#endregion
	}
}
