/*
 * Drives the administration home page: it points the build-queue links back at this page and
 * offers either a suspend-all or a resume-all control, depending on whether the build server
 * reports every project suspended. Suspending turns the duration text and unit list into a
 * TimeSpan and sends it with the reason and the user's authentication token. A duration that
 * cannot be parsed is shown in the error label and nothing is suspended. After either action the
 * panels are re-evaluated from the server so they match its new state.
 */
using System;
using System.Security.Principal;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using SolviRia.FinalBuilderServer.Web.Classes;
using SolviRia.FinalBuilderServer.Web.SecureControls;

namespace SolviRia.FinalBuilderServer.Web
{
	public class AdministrationDefault : CommonPage
	{
		protected Panel PanelAbout;
		protected HyperLink HyperLinkAboutImage;
		protected Image ImageAbout;
		protected HyperLink HyperLinkAbout;
		protected Label LabelAbout;

		protected Panel PanelNotificationApplication;
		protected HyperLink HyperLinkNotificationApplicationImage;
        protected System.Web.UI.WebControls.Image ImageNotificationApplication;
        protected HyperLink HyperLinkNotificationApplication;
        protected Label LabelNotificationApplicationHint;
        protected Panel PanelUpdate;
        protected UserControls.ucServerUpdateControl ServerUpdateControlMain;
        protected Label LabelUpdates;

        protected SecurePanel SecurePanelBuildServerConfiguration;

        protected SecurePanel SecurePanelConfigurationLink;
        protected HyperLink HyperLinkConfigurationImage;
		protected Image ImageConfiguration;
		protected HyperLink HyperLinkConfiguration;
		protected Label LabelConfiguration;

        protected SecurePanel SecurePanelGlobalTemplates;
		protected HyperLink HyperLinkGlobalTemplatesImage;
        protected System.Web.UI.WebControls.Image ImageGlobalTemplates;
        protected HyperLink HyperLinkGlobalTemplates;
        protected Label LabelGlobalTemplates;

        protected SecurePanel SecurePanelApplicationLogLink;
		protected HyperLink HyperLinkApplicationLogImage;
		protected Image ImageApplicationLog;
		protected HyperLink HyperLinkApplicationLog;
		protected Label LabelApplicationLog;

		protected Panel PanelBuildQueue;
        protected HyperLink HyperLinkBuildQueueImage;
        protected System.Web.UI.WebControls.Image ImageBuildQueue;
        protected HyperLink HyperLinkBuildQueue;
        protected Label LabelBuildQueue;

        protected SecurePanel SecurePanelSuspend;
        protected System.Web.UI.WebControls.Image ImageSuspend;
        protected System.Web.UI.WebControls.LinkButton LinkButtonSuspend;
        protected System.Web.UI.WebControls.Label LabelSuspend;

        protected SolviRia.FinalBuilderServer.Web.Classes.PopupPanel PopupPanelSuspend;
        protected System.Web.UI.WebControls.Image ImageSuspendProject;
        protected System.Web.UI.WebControls.Label LabelSuspendProject;
        protected System.Web.UI.WebControls.HyperLink HyperLinkPopupPanelClose;
        protected System.Web.UI.WebControls.Image ImagePopupPanelClose;
        protected System.Web.UI.WebControls.TextBox TextBoxSuspendFor;
        protected System.Web.UI.WebControls.DropDownList DropDownListUnits;
        protected System.Web.UI.WebControls.TextBox TextBoxReason;
        protected System.Web.UI.WebControls.Label LabelSuspendError;
        
        protected System.Web.UI.WebControls.ImageButton ImageButtonSuspend;
        protected System.Web.UI.WebControls.LinkButton LinkButton1;

        protected SecurePanel SecurePanelResume;
        protected System.Web.UI.WebControls.Image ImageResume;
        protected System.Web.UI.WebControls.LinkButton LinkButtonResume;
        protected System.Web.UI.WebControls.Label LabelResume;

		protected SecurePanel SecurePanelAdministrationsLinks;

        protected SecurePanel SecurePanelUsersLink;
        protected HyperLink HyperLinkUsersImage;
		protected Image ImageUsers;
		protected HyperLink HyperLinkUsers;
		protected Label LabelUsersHint;

        protected SecurePanel SecurePanelSecurityLink;
        protected HyperLink HyperLinkSecurityImage;
		protected Image ImageSecurity;
		protected HyperLink HyperLinkSecurity;
		protected Label LabelSecurityHint;

        protected SecurePanel SecurePanelLicensesLink;
        protected HyperLink HyperLinkLicensesImage;
		protected Image ImageLicenses;
		protected HyperLink HyperLinkLicenses;
		protected Label LabelManageLicenses;
		
		protected void Page_Load(object sender, EventArgs e)
		{
			// Set on every request, postbacks included, so both the text and image links carry
			// this page as a URL-encoded ReturnUrl query value.
			string url = string.Format("~/BuildQueue.aspx?ReturnUrl={0}",HttpUtility.UrlEncode("~/AdministrationDefault.aspx"));
			HyperLinkBuildQueue.NavigateUrl = url;
			HyperLinkBuildQueueImage.NavigateUrl = url;

			// The panels are decided only on first load here; on postbacks the click handlers call
			// ToggleSuspendResume themselves after changing server state.
			if (!IsPostBack)
			{
				ToggleSuspendResume();
			}
		}

        private void ToggleSuspendResume()
        {
            // Exactly one of the two panels is visible: Resume when the server says all projects
            // are suspended, Suspend otherwise, including when only some are.
            SecurePanelResume.Visible = BuildServer.AllProjectsSuspended();
            SecurePanelSuspend.Visible = !SecurePanelResume.Visible;
        }

		#region Event Handlers
        protected void LinkButtonResume_Click(object sender, EventArgs e)
        {
            // The token from CommonPage identifies the signed-in user to the build server for the
            // resume call.
            BuildServer.ResumeAllSuspendedProjects(this.AuthenticationToken);
            ToggleSuspendResume();
        }

        protected void LinkButtonSuspend_Click(object sender, EventArgs e)
        {
            try
            {
                // GetSuspensionTime runs before the remote call, so an unparsable duration throws
                // before anything is suspended; the catch also covers a FormatException thrown by
                // the call itself.
                BuildServer.SuspendAllProjects(this.AuthenticationToken,this.GetSuspensionTime(),TextBoxReason.Text);
            }
            catch (FormatException ex)
            {
                LabelSuspendError.Text = ex.Message;
                // Returning skips ToggleSuspendResume, leaving the panels as they were so the user
                // can correct the duration.
                return;
            }
            ToggleSuspendResume();
        }

        /// <summary>
        /// Converts the duration box, parsed as a double in the page's current culture, into a
        /// TimeSpan using the unit list; for example 1.5 with Hours gives 1 hour 30 minutes.
        /// </summary>
        private TimeSpan GetSuspensionTime()
        {
            TimeSpan suspendFor = TimeSpan.Zero;
            double time;
            if (double.TryParse(TextBoxSuspendFor.Text,out time))
            {
                // A selected value other than Minutes, Hours or Days leaves the result at
                // TimeSpan.Zero rather than failing.
                switch (DropDownListUnits.SelectedValue)
                {
                    case "Minutes":
                        suspendFor = TimeSpan.FromMinutes(time);
                        break;
                    case "Hours":
                        suspendFor = TimeSpan.FromHours(time);
                        break;
                    case "Days":
                        suspendFor = TimeSpan.FromDays(time);
                        break;
                }
            }
            else
                throw new FormatException("The specified suspension time is not in the corrent format");
            return suspendFor;
        }

        #endregion Event Handlers
    }
}
