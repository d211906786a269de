/*
 * Asks the build server whether a newer version exists and shows the result. The result is either
 * a panel with the current and latest versions, a download link and the list of changes, or a
 * green message saying the version is current. The link button starts the check, and any error
 * from it is reported in red on the same label.
 */
using System;
using System.Drawing;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using SolviRia.FinalBuilderServer.ServerAPI;
using SolviRia.FinalBuilderServer.Web.Classes;

namespace SolviRia.FinalBuilderServer.Web.UserControls
{
    public class ucServerUpdateControl : CommonUserControl
    {
        protected ImageButton ImageButtonCheckForUpdate;
        protected LinkButton LinkButtonCheckForUpdate;
        protected Label LabelUpdateAvailability;
        protected Panel PanelUpdateInformation;
        protected HtmlTable TableUpdateInformation;
        protected Label LabelCurrentVersion;
        protected Label LabelAvailableVersion;
        protected HyperLink HyperLinkUpdateDownload;
        protected BulletedList BulletedListChangeHistory;

        protected void Page_Load(object sender, EventArgs e)
        {

        }

        public void CheckForUpdates()
        {
            UpdateInformation info = CommonPage.BuildServer.CheckForUpdates();
            if (info.UpdateAvailable)
            {
                PanelUpdateInformation.Visible = true;
                LabelAvailableVersion.Text = info.LatestVersion;
                LabelCurrentVersion.Text = info.CurrentVersion;
                HyperLinkUpdateDownload.NavigateUrl = info.DownloadURL;
                HyperLinkUpdateDownload.Text = string.Format("FinalBuilder Server {0}", info.LatestVersion);

                // Change entries are appended to whatever the list already holds.
                foreach (string s in info.Changes)
                {
                    BulletedListChangeHistory.Items.Add(s);
                }
            }
            else
            {
                LabelUpdateAvailability.Visible = true;
                LabelUpdateAvailability.ForeColor = Color.DarkGreen;
                LabelUpdateAvailability.Font.Bold = true;
                LabelUpdateAvailability.Text = "You have the latest version of FinalBuilder Server";
            }
        }

        protected void LinkButtonCheckForUpdate_Click(object sender, EventArgs e)
        {
            // The button is hidden before the check, so it stays hidden even when the check fails.
            LinkButtonCheckForUpdate.Visible = false;
            try
            {
                CheckForUpdates();
            }
            catch (Exception ex)
            {
                // Exceptions from the server call are shown with their message instead of being
                // thrown to the page.
                LabelUpdateAvailability.Visible = true;
                LabelUpdateAvailability.ForeColor = Color.Red;
                LabelUpdateAvailability.Text = "Unable to check for updates: " + ex.Message;
            }
        }
    }
}
