/*
 * Fills the about page on first load with the license holders, product version and server machine
 * name. When the user presses return, it sends them back to the administration page or the public
 * home page.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using SolviRia.FinalBuilderServer.Management;
using SolviRia.FinalBuilderServer.Remoting;
using SolviRia.FinalBuilderServer.Web.Classes;

namespace SolviRia.FinalBuilderServer.Web
{
	public class About : CommonPage
	{
		protected Label LabelServer;
		protected Label LabelProductName;
		protected Label LabelVersion;
		protected HtmlTableRow rowLicensedTo;
		protected Label LabelLicenseTo;

		protected Panel PanelLicenseAgreement;
		protected Label LabelLicenseAgreement;
		protected HyperLink HyperLinkFamFamFam;
		protected System.Web.UI.WebControls.Button ButtonReturn;

		protected void Page_Load(object sender, EventArgs e)
        {
            if (!IsPostBack)
            {
                BindLicenses();
                LabelVersion.Text = BuildServer.GetProductVersion();
                LabelServer.Text = Server.MachineName;
            }
		}

        private void BindLicenses()
        {
            string[] licensees = Licenses.GetLicenseeNames();

            // Names are appended to whatever text the label already holds, each followed by a line
            // break; an empty array shows Unlicensed instead.
            if (licensees.Length > 0)
            {

                foreach (string licensee in licensees)
                    LabelLicenseTo.Text += string.Format("{0}<br />", licensee);
            }
            else
            {
                LabelLicenseTo.Text = "Unlicensed";
            }

        }

        protected void ButtonReturn_Click(object sender, EventArgs e)
        {
            // Signed-in users return to the administration page, guests to the public default
            // page.
            string redirectTo = Page.User.Identity.IsAuthenticated ? "~/AdministrationDefault.aspx" : "~/Default.aspx";

            Response.Redirect(redirectTo, true);
        }
	}
}
