/*
 * Shows a notice when the build server reports an available update, unless the current user has
 * already dismissed that same download URL. The dismissed URL is kept in the user's profile when
 * authenticated and in session state otherwise. Page_Load reads it on the first request and
 * LinkButtonDismiss_Click writes it, so the notice stays hidden until the server reports a
 * different download URL.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using SolviRia.FinalBuilderServer.ServerAPI;
using SolviRia.FinalBuilderServer.Management;
using SolviRia.FinalBuilderServer.Web.Classes;
using SolviRia.FinalBuilderServer.Management.Profiles;

namespace SolviRia.FinalBuilderServer.Web.UserControls
{
    public partial class ucUpdateNotifier : CommonUserControl
    {
        #region Page Event Handlers

        protected void Page_Load(object sender, EventArgs e)
        {
            if (!IsPostBack)
            {
                // The control starts hidden and becomes visible only after every check below
                // passes, so any early return, including a null update result, leaves it hidden.
                Visible = false;
                UpdateInformation update = CommonPage.BuildServer.CheckForUpdates();

                if (update == null)
                    return;

                if (update.UpdateAvailable)
                {
                    if (CommonPage.User.Identity.IsAuthenticated)
                    {
                        if (CommonPage.Profile.HasValue(
                                CommonPage.GetAuthentication(),
                                CommonPage.Username,
                                ProfileProperty.UpdateUrlAcknowledgment))
                        {
                            string dismissedDownloadURL = CommonPage.Profile.GetValue(
                                CommonPage.GetAuthentication(),
                                CommonPage.Username,
                                ProfileProperty.UpdateUrlAcknowledgment);

                            // The comparison ignores case, so a stored URL that differs from the
                            // current one only in letter case still counts as dismissed.
                            if (String.Compare(dismissedDownloadURL, update.DownloadURL, true) == 0)
                                return;
                        }
                    }
                    else
                    {
                        // For anonymous users the dismissal lasts only as long as their session.
                        if (Session["UpdateAvailableDismissed"] != null)
                        {
                            string dismissedDownloadURL = Session["UpdateAvailableDismissed"] as string;

                            if (!String.IsNullOrEmpty(dismissedDownloadURL)
                                && String.Compare(dismissedDownloadURL, update.DownloadURL, true) == 0)
                            {
                                return;
                            }
                        }
                    }

                    Visible = true;

                    HyperLinkDownload.NavigateUrl = update.DownloadURL;
                    LabelAvailableVersion.Text = update.LatestVersion;
                    LabelCurrentVersion.Text = update.CurrentVersion;
                    HyperLinkUpdateDownload.NavigateUrl = update.DownloadURL;
                    HyperLinkUpdateDownload.Text = String.Format("FinalBuilder Server {0}", update.LatestVersion);

                    // Each change string becomes one bullet, in the order the server returns them.
                    foreach (string change in update.Changes)
                    {
                        BulletedListChangeHistory.Items.Add(change);
                    }
                }
            }
        }


        protected void LinkButtonDismiss_Click(object sender, EventArgs e)
        {
            // The update check is made again here, so the URL stored is whatever the server
            // reports at the moment of the click.
            UpdateInformation update = CommonPage.BuildServer.CheckForUpdates();

            if (update == null)
            {
                Visible = false;
                return;
            }

            if (CommonPage.User.Identity.IsAuthenticated)
            {
                CommonPage.Profile.SetValue(
                    CommonPage.GetAuthentication(),
                    CommonPage.Username,
                    ProfileProperty.UpdateUrlAcknowledgment,
                    update.DownloadURL);
            }
            else
            {
                // The stored value is the download URL itself, which Page_Load later compares with
                // the current one.
                Session["UpdateAvailableDismissed"] = update.DownloadURL;
            }

            Visible = false;
        }

        public ucUpdateNotifier()
        {
        }

        #endregion Page Event Handlers
    }
}
