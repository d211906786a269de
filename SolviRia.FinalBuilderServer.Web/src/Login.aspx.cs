/*
 * Shows the login form with focus set and, on first load, shows the default-user notice only when
 * Authentication reports a default user.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using SolviRia.FinalBuilderServer.ServerAPI;
using SolviRia.FinalBuilderServer.Web.Classes;

namespace SolviRia.FinalBuilderServer.Web
{
	public partial class LoginPage : CommonPage
	{
		protected void Page_Load(object sender, EventArgs e)
		{
			LoginControl.Focus();
			if (!IsPostBack)
			{
				LabelDefaultUser.Visible = Authentication.HasDefaultUser();
			}
		}
	}
}
