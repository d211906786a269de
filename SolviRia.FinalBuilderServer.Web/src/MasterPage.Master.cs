/*
 * Wraps every content page in the shared layout. On each request it shows any authentication
 * warning left in session, builds a license-violation banner, and registers client scripts for the
 * pop-up login panel and for partial-postback errors. On the first load only, it sets which header
 * links show, the version label, the custom logo and the project tool bar. Server-backed parts
 * work only when the content page is a CommonPage (users, licenses, authentication) or an
 * IProjectPage (project name), and other pages skip them. The product version and custom logo are
 * fetched from the build server on a cache miss and kept in the application cache with a one-hour
 * sliding expiry.
 */
using System;
using System.Collections.Generic;
using System.Web.UI.WebControls;
using System.Web.UI;
using System.Web.Security;
using System.Web.Services.Protocols;

using SolviRia.FinalBuilderServer.Web.Classes;
using SolviRia.FinalBuilderServer.Management;
using System.Web;
using SolviRia.FinalBuilderServer.ServerAPI;
using System.Web.Caching;
using SolviRia.FinalBuilderServer.Management.Licensing;
using Color = System.Drawing.Color;

namespace SolviRia.FinalBuilderServer.Web
{
    public class MasterPage : System.Web.UI.MasterPage
    {

        #region Controls
        protected System.Web.UI.HtmlControls.HtmlHead Head1;
        protected System.Web.UI.HtmlControls.HtmlLink linkCommonStyles;
        protected System.Web.UI.HtmlControls.HtmlLink linkJUIStyles;
        protected ContentPlaceHolder ContentPlaceHolderHead;
		protected System.Web.UI.HtmlControls.HtmlForm form1;
		protected Image ImageLogo;
        protected Image ImageCustomLogo;
        protected HyperLink HyperLinkHelp;
        protected Image ImageHelp;
        protected Image ImageSpacer;
        protected LoginName LoginNameControl;
        protected Label LabelNotLoggedOn;
        protected HyperLink HyperLinkStatus;
        protected HyperLink HyperLinkPreferences;
        protected System.Web.UI.HtmlControls.HtmlGenericControl SpanPreferencesSeperator;
        protected HyperLink HyperLinkAdministration;
        protected System.Web.UI.HtmlControls.HtmlGenericControl SpanAdministrationSeperator;
        protected LoginStatus LoginStatus1;
        protected SecureControls.SecurePanel spProjectTools;
        protected Table tblProjectTools;
        protected TableRow TableRow1;
        protected TableCell TableCell1;
        protected Image projectToolsSpacer;
        protected Label lblProjectName;
        protected HyperLink shlProject;
        protected TableCell TableCell2;
        protected HyperLink shlViewLog;
        protected HyperLink shlViewHistory;
        protected HyperLink shlViewMetrics;
        protected SecureControls.SecureLabel SecureLabelEditProjectSeperator;
        protected SecureControls.SecureHyperLink shlEditProject;
        protected TableCell TableCell3;
        protected PlaceHolder PlaceHolderLicense;
        protected ScriptManager ScriptManagerMain;
        protected Panel PanelAuthWarning;
        protected Label LabelAuthWarning;
        protected ContentPlaceHolder ContentPlaceHolderMain;
        protected HyperLink HyperLinkProduct;
        protected Label LabelVersion;
        protected System.Web.UI.HtmlControls.HtmlGenericControl PanelLogin;
        protected Classes.FBSLogin LoginControl;
        protected Panel PanelLoginDefaultUser;

		#endregion

        /// <summary>
        /// The warning, banner, scripts and login-panel wiring are redone on every request,
        /// postbacks included. Link visibility, labels, logo and tool bar are set only on the first
        /// load, and the controls are relied on to keep those settings across postbacks.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            // page is null when the content page is not a CommonPage; here only the default-user
            // check depends on it.
            CommonPage page = Page as CommonPage;
            // The warning is shown once: it is removed from session right after being copied to
            // the label, so the next request does not show it again.
            if (Session["AuthWarning"] != null)
            {
                PanelAuthWarning.Visible = true;
                LabelAuthWarning.Visible = true;
                LabelAuthWarning.Text = Session["AuthWarning"].ToString();
                Session.Remove("AuthWarning");
            }
            
            // The banner is built from controls created in code, so it has to be added again on
            // every request, postbacks included.
            CreateLicenseBanner();
            RegisterScripts();
            
            // Pressing Enter anywhere in the login panel fires the login button by its client ID.
            // Both FindControl calls need the login control's template to contain "LoginButton"
            // and "UserName", or the lookup result is null.
            PanelLogin.Attributes.Add("onkeypress", string.Format( "return WebForm_FireDefaultButton(event, '{0}')",
                                       LoginControl.FindControl("LoginButton").ClientID));
            // For anonymous users the log-in link opens the client-side panel and focuses the
            // user-name box; "return false" cancels the link's own postback.
            if (!Request.IsAuthenticated)
                LoginStatus1.Attributes.Add("onclick", string.Format("ToggleLoginPanel('{0}', '{1}'); return false", PanelLogin.ClientID, ((TextBox)LoginControl.FindControl("UserName")).ClientID));
            
            if (!Page.IsPostBack)
            {
                // Signed-in users see the preferences and administration links with their
                // separators; anonymous users get the "not logged on" label instead.
                if (Request.IsAuthenticated)
                {
                    HyperLinkPreferences.Visible = true;
                    SpanPreferencesSeperator.Visible = true;
                    HyperLinkAdministration.Visible = true;
                    SpanAdministrationSeperator.Visible = true;
                }
                else
                {
                    HyperLinkPreferences.Visible = false;
                    LabelNotLoggedOn.Visible = true;
                    SpanPreferencesSeperator.Visible = false;
                    HyperLinkAdministration.Visible = false;
                    SpanAdministrationSeperator.Visible = false;

                    // The default-user panel appears only when the content page is a CommonPage
                    // and its authentication reports a default user.
                    if (page != null)
                        PanelLoginDefaultUser.Visible = page.Authentication.HasDefaultUser();
                }
            
                // ProductVersion and CustomLogo each call the build server only on a cache miss.
                LabelVersion.Text = ProductVersion;
                // An empty logo name, including one cached after a failed lookup, hides the image;
                // otherwise the file name is resolved under ~/Images/Logos.
                if (!String.IsNullOrEmpty(CustomLogo))
                    ImageCustomLogo.ImageUrl = String.Format("~/Images/Logos/{0}", CustomLogo);
                else
                    ImageCustomLogo.Visible = false;

                ShowProjectToolsBar();
            }
        }

        /// <summary>
        /// Each script is registered under a type and key, and ClientScript ignores a second
        /// registration with the same pair, so repeated calls in one request emit each script once.
        /// </summary>
        public void RegisterScripts()
        {
             Page.ClientScript.RegisterClientScriptInclude("jsPopups",
                                                            ResolveUrl("~/scripts/fbs.js"));

             // ToggleLoginPanel relies on a ToggleVisibility function being present on the page;
             // focus moves to the text box only when that function returns true. The false
             // argument means the block carries its own script tags.
             Page.ClientScript.RegisterClientScriptBlock(typeof(MasterPage), "LoginPanelClientScript", @"
                <script type='text/javascript'>
                    function ToggleLoginPanel(panelId, textBoxId)
                    {                              
                        if(ToggleVisibility(panelId))
                        {
                            var textBox = document.getElementById(textBoxId);
                            textBox.focus();                            
                        }
                    }
                </script>
                ", false);

            // Passing true makes ASP.NET add the script tags itself. The handler marks
            // partial-postback errors as handled so the client library does not raise them to the
            // user.
            Page.ClientScript.RegisterClientScriptBlock(typeof(MasterPage), "EndRequestHandler", @"
                function EndRequestHandler(sender, args)
                {
                    if (args.get_error() != 'undefined')
                    {
                        args.set_errorHandled(true);
                    }
                }", true); // we need this here for when a post back is aborted by a click event (ie on the trigger updatable options)
            
            // Startup scripts run after the page's scripts have loaded, so the handler is attached
            // once the PageRequestManager exists.
            Page.ClientScript.RegisterStartupScript(typeof(MasterPage), "RegisterEndRequestHandler", "Sys.WebForms.PageRequestManager.getInstance().add_endRequest(EndRequestHandler);", true);
        }

        /// <summary>
        /// The tool bar is shown only when the content page is an IProjectPage with a non-empty
        /// project name; otherwise it keeps its markup default. The display text is HTML-encoded
        /// and every link URL-encodes the name, e.g. "A&amp;B" shows as "A&amp;amp;B" and becomes
        /// "ProjectName=A%26B".
        /// </summary>
        private void ShowProjectToolsBar()
        {
            if (!Page.IsPostBack)
            {
                IProjectPage page = Page as IProjectPage;
                if (page != null && !String.IsNullOrEmpty(page.ProjectName))
                {
                    spProjectTools.Visible = true;
                    shlProject.Text = this.Server.HtmlEncode(page.ProjectName);
                    shlProject.Style.Add("font-weight", "bold");
                    shlProject.NavigateUrl = String.Format("~/ProjectEdit.aspx?ProjectName={0}", HttpUtility.UrlEncode(page.ProjectName));
                    // Unlike the plain project link, the edit link also passes
                    // ReturnUrl=Default.aspx.
                    shlEditProject.NavigateUrl = String.Format("~/ProjectEdit.aspx?ReturnUrl=Default.aspx&ProjectName={0}", HttpUtility.UrlEncode(page.ProjectName));
                    shlViewHistory.NavigateUrl = String.Format("~/ProjectHistory.aspx?ProjectName={0}", HttpUtility.UrlEncode(page.ProjectName));
                    shlViewLog.NavigateUrl = String.Format("~/BuildLog.aspx?ProjectName={0}&BuildID=Latest&Filter=Auto&Tab=Log", HttpUtility.UrlEncode(page.ProjectName));
                    shlViewMetrics.NavigateUrl = String.Format("~/Metrics.aspx?ProjectName={0}", HttpUtility.UrlEncode(page.ProjectName));
                }
            }
        }

        /// <summary>
        /// The banner is built only when the content page is a CommonPage whose user store reports
        /// the license limit exceeded; otherwise the placeholder is left untouched. The wording
        /// depends on whether any user license has been uploaded.
        /// </summary>
        private void CreateLicenseBanner()
        {
            CommonPage page = Page as CommonPage;
            if (page != null)
            {
                bool excededLicense = page.Users.HasExceededLicenseLimit();
                // True when at least one user license exists.
                bool uploadedLicense = (page.Licenses.GetLicenseCount(LicenseType.User) > 0);

                if (excededLicense)
                { 
                    // These feed the message; e.g. 5 active users and 3 licenses give "You
                    // currently have 5 users ... you only have 3 user license".
                    int userCount = page.Users.ActiveUserCount;
                    int licenseCount = page.Licenses.GetLicenseCount(LicenseType.User);

                    PlaceHolderLicense.Visible = true;

                    String licenceUrl = VirtualPathUtility.ToAbsolute("~/ManageLicenses.aspx");

                    String webStoreUrl = "http://www.buildvendor.example/store.aspx";

                    Panel licensePanel = new Panel();
                    licensePanel.Width = new Unit(100, UnitType.Percentage);
                    licensePanel.Font.Names = new string[] { "Lucida Grande", "Lucida Sans Unicode", "sans-serif" };
                    licensePanel.Font.Size = new FontUnit(12, UnitType.Pixel);
                    licensePanel.Style["padding"] = "2px";
                    licensePanel.Style["text-align"] = "center";
                    licensePanel.Style["vertical-align"] = "middle";

                    Literal text = new Literal();
                
                    // With licenses uploaded the bar is bold white on red; without, the trial-mode
                    // message is red on white.
                    if (uploadedLicense)
                    {
                        // If the administrator has uploaded another license, we just need to get them to
                        // up to activate that one when they exceed the limit
                        licensePanel.BackColor = Color.FromArgb(220, 0, 0);
                        licensePanel.ForeColor = Color.White;
                        licensePanel.Font.Bold = true;
                        String line1 = String.Format("License Violation - You currently have {0} users which are set as active, and you only have {1} user license uploaded to this management server.", userCount, licenseCount);
                        // The link reads "upload another license" when licenseCount is above zero
                        // and "upload a license" when it is zero.
                        String line2 = String.Format("Please <a style='color: white' href='{0}'>upload {1} license</a> or if you require additional licenses visit the <a style='color: white' href='{2}'>SolviRia</a> web site.", licenceUrl, (licenseCount == 0 ? "a" : "another"), webStoreUrl);
                        String line = line1 + "<br />" + line2;
                        text.Text = line;
                    }
                    else
                    {
                        // If the administrator has not uploaded a previous license, we should encourage them
                        licensePanel.BackColor = Color.White;
                        licensePanel.ForeColor = Color.Red;
                        // The verbatim string keeps its line breaks. Only {0}, the license page
                        // URL, is substituted; the store link is written literally.
                        String line = String.Format(@"
FinalBuilder Server is running in trial mode with one administrative user, if you would like to trial FinalBuilder Server with more than one user, please contact <a href='mailto:support@buildvendor.example'>support@buildvendor.example</a>.
<br />
If you have purchased a FinalBuilder Professional license or a FinalBuilder Server user license, please <a href='{0}'>upload</a> this to enable your additional user accounts. 
<br/>
If you would like to purchase additional user licenses, visit the <a href='http://www.buildvendor.example/store.aspx'>SolviRia</a> web site.", licenceUrl);
                    
                        text.Text = line;
                    }
                    // A Literal writes its text without encoding, so the anchors and br tags in
                    // the message render as HTML.
                    licensePanel.Controls.Add(text);
                    PlaceHolderLicense.Controls.Add(licensePanel);
                }
            }
        }

        /// <summary>
        /// On logout the content page's stored authentication token is cleared; pages that are not
        /// a CommonPage are left as they are.
        /// </summary>
        protected void LoginStatus1_LoggedOut(object sender, EventArgs e)
        {
            CommonPage page = Page as CommonPage;
            if (page != null)
            {
                page.AuthenticationToken = String.Empty;
            }
        }

        /// <summary>
        /// After a successful login the panel is hidden and ToggleSelectsOnStartup runs on the
        /// client with the panel's ID. Both login handlers use the same key, so only one such call
        /// is emitted per request.
        /// </summary>
        protected void LoginControl_Authenticated(object sender, AuthenticateEventArgs args)
        {
            PanelLogin.Style["visibility"] = "hidden";
            Page.ClientScript.RegisterStartupScript(typeof(MasterPage), "ToggleSelectsOnStartup",
                                                        String.Format("<script type='text/javascript'>ToggleSelectsOnStartup('{0}')</script>", PanelLogin.ClientID), false);
        }

        /// <summary>
        /// On failure the panel stays visible, so the user sees the error and can try again.
        /// </summary>
        protected void LoginControl_AuthenticationFailure(object sender, AuthenticationFailureEventsArgs e)
        {
            PanelLogin.Style["visibility"] = "visible";
            Page.ClientScript.RegisterStartupScript(typeof(MasterPage), "ToggleSelectsOnStartup",
                                                       String.Format("<script type='text/javascript'>ToggleSelectsOnStartup('{0}')</script>", PanelLogin.ClientID), false);
        }

        /// <summary>
        /// Any exception from the server call, and a null ImageURL, both become an empty string,
        /// which Page_Load treats as "no logo". The sliding expiry drops the entry after an hour
        /// without reads.
        /// </summary>
        public String CustomLogo
        {
            get
            {
                if (Page.Cache["CustomLogo"] == null)
                {
                    string customLogo = null;
                    try
                    {
                        ServerOptions options = CommonPage.BuildServer.GetServerOptions();
                        customLogo = options.Appearance.ImageURL ?? String.Empty;
                    }
                    catch
                    {
                        customLogo = String.Empty;
                    }

                    // Cache.Add does not replace an existing entry, so when two requests fill it
                    // at once the first stored value stays.
                    Page.Cache.Add("CustomLogo", customLogo, null, Cache.NoAbsoluteExpiration, new TimeSpan(1, 0, 0), CacheItemPriority.Normal, null);
                }

                return Page.Cache["CustomLogo"] as String;
            }
        }

        /// <summary>
        /// Works like CustomLogo. A failed call caches an empty string, which is not null, so the
        /// server is not asked again until the entry expires.
        /// </summary>
        public String ProductVersion
        {
            get
            {
                if (Page.Cache["ProductVersion"] == null)
                {
                    string pv = null;
                    try
                    {
                        pv = CommonPage.BuildServer.GetProductVersion();
                    }
                    catch
                    {
                        pv = String.Empty;
                    }

                    Page.Cache.Add("ProductVersion", pv, null, Cache.NoAbsoluteExpiration, new TimeSpan(1, 0, 0), CacheItemPriority.Normal, null);
                }

                return Page.Cache["ProductVersion"] as String;
            }
        }
    }
}
