/*
 * Edits the build server's mail, global project and appearance options. On first load it fills the
 * drop-down lists and copies the current options from BuildServer into the controls. On save it
 * reads the controls back into MailSettings, AppearanceSettings and GlobalProjectSettings and
 * sends them with the user's AuthenticationToken. A successful save clears the cached "CustomLogo"
 * entry and redirects to a return URL that must be a local path. Any validation or update
 * exception keeps the user on the page and shows its message.
 */
using System;
using System.Collections.Generic;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using SolviRia.FinalBuilderServer.Management;
using SolviRia.FinalBuilderServer.ServerAPI;
using SolviRia.FinalBuilderServer.Web.Classes;
using SolviRia.FinalBuilderServer.Management.Roles;

namespace SolviRia.FinalBuilderServer.Web
{
    public partial class Configuration : CommonPage
	{
		protected void Page_Load(object sender, EventArgs e)
		{
			// Load only on the first request, because Page_Load runs before the click handlers and
			// reloading stored values on a postback would overwrite the user's edits.
			if (!IsPostBack)
			{
				// The lists must be bound before LoadServerOptions runs, since that method selects
				// stored values by looking up items in these lists.
				BindDropDownLists();
				LoadServerOptions();
				TextBoxEmailAddress.Focus();
			}
		}

		private void BindDropDownLists()
		{
			DropDownListImages.DataSource = FileManager.Images;
			DropDownListImages.DataBind();
			// The empty entry goes in after DataBind, because binding replaces the item list;
			// index 0 then means no image is chosen.
			DropDownListImages.Items.Insert(0, String.Empty);

			DropDownListViews.DataSource = Views.ViewRegistry.Views.Keys;
			DropDownListViews.DataBind();
			DropDownListViews.Items.Insert(0, string.Empty);

			// The grouping list gets no empty entry, so one of the enum names is always posted
			// back.
			DropDownListGrouping.DataSource = Enum.GetNames(typeof(ProjectDisplay.GroupKey));
			DropDownListGrouping.DataBind();
		}

	    protected override Permission[] RequiredPermissions
	    {
            get 
            { 
                return new Permission[] { Permission.ConfigureAppearance, Permission.ConfigureGlobalProjectSettings, Permission.ConfigureSMTP } ; 
            }
	    }

	    protected void ButtonSaveOptions_Click(object sender, EventArgs e)
		{
		    try
		    {
		        SaveServerOptions();
		    }
		    catch (Exception ex)
		    {
                // An exception from SaveServerOptions stops the save and shows its message, so the
                // page is not left until a save succeeds.
                LabelError.Text = ex.Message;
                return;
		    }
		    Response.Redirect(ReturnURL);
		}

        private string ReturnURL
        {
            get
            {
                string returnUrl = Request.QueryString["ReturnURL"];
                // Any empty or non-local value falls back to the administration start page.
                if (!String.IsNullOrEmpty(returnUrl) && IsLocalUrl(returnUrl))
                    return returnUrl;
                return "~/AdministrationDefault.aspx";

            }
        }

        private static bool IsLocalUrl(string url)
        {
            foreach (char c in url)
            {
                if (Char.IsControl(c) || Char.IsWhiteSpace(c) && c != ' ')
                    return false;
            }
            if (url.StartsWith("~/"))
                return true;
            if (url.StartsWith("//") || url.StartsWith("/\\") || url.StartsWith("\\") || url.StartsWith(" "))
                return false;
            Uri uri;
            return Uri.TryCreate(url, UriKind.Relative, out uri);
        }

		private void LoadServerOptions()
		{
			ServerOptions options = BuildServer.GetServerOptions();

			TextBoxEmailAddress.Text = options.Mail.Sender;
		    TextBoxSMTPServer.Text = options.Mail.SmtpHostname;
		    TextBoxSMTPPort.Text = options.Mail.SmtpPort.ToString();
		    TextBoxSMTPUsername.Text = options.Mail.SmtpUsername;
		    CheckBoxEnableSSL.Checked = options.Mail.SmtpRequireSSL;
		    CheckBoxDisableCertValidation.Checked = options.Mail.DisableCertValidation;

            TextBoxConcurrentBuilds.Text = options.Project.ConcurrentBuilds.ToString();
            TextBoxImpersonationUsername.Text = options.Project.ImpersonationUsername;
		    // With no impersonation user stored, the password box starts out shown.
		    if (String.IsNullOrEmpty(options.Project.ImpersonationUsername))
		    {
                OptionalTextBoxPassword.DefaultVisibility = true;
		    }
		    CheckBoxHideLogForAnonymous.Checked = options.Project.HideLogFromAnonymousUsers;
		    TextBoxPollingInterval.Text = options.Project.DefaultPollingInterval.ToString();

			TextBoxMessage.Text = options.Appearance.Message;
			// FindByValue returns null for a stored value that is not in the list, and IndexOf
			// then gives -1, so no stored selection is applied.
			DropDownListImages.SelectedIndex = DropDownListImages.Items.IndexOf(DropDownListImages.Items.FindByValue(options.Appearance.ImageURL));
			DropDownListViews.SelectedIndex = DropDownListViews.Items.IndexOf(DropDownListViews.Items.FindByValue(options.Appearance.DefaultView));
			DropDownListGrouping.SelectedIndex = DropDownListGrouping.Items.IndexOf(DropDownListGrouping.Items.FindByValue(options.Appearance.DefaultGrouping));

		}

		private void SaveServerOptions()
		{
            int port;
            // An empty port box is sent as 0, and non-numeric text such as "25a" throws.
            if (String.IsNullOrEmpty(TextBoxSMTPPort.Text))
                port = 0;
            else if (!int.TryParse(TextBoxSMTPPort.Text, out port))
                throw new FormatException("Server port must be an integer");

            MailSettings mail = new MailSettings(TextBoxSMTPServer.Text, port);
            if (!string.IsNullOrEmpty(TextBoxEmailAddress.Text))
            {
                // will throw exception if email address is incorrectly formatted
                try
                {
                    // The MailAddress constructor is used only to check the format; the object is
                    // discarded and its exception is replaced by a plain message.
                    System.Net.Mail.MailAddress address = new System.Net.Mail.MailAddress(TextBoxEmailAddress.Text);
                }
                catch
                {
                    throw new Exception("The specified email address is not in the correct format.");
                }
            }
            mail.Sender = TextBoxEmailAddress.Text;
            mail.SmtpUsername = TextBoxSMTPUsername.Text;
            mail.SmtpRequireSSL = CheckBoxEnableSSL.Checked;
            mail.DisableCertValidation = CheckBoxDisableCertValidation.Checked;
			// SetPassword is not called when the box is left blank.
			if (!String.IsNullOrEmpty(TextBoxSMTPPassword.Text))
                mail.SetPassword(TextBoxSMTPPassword.Text);

            AppearanceSettings appearance = new AppearanceSettings(TextBoxMessage.Text, DropDownListImages.SelectedValue, DropDownListViews.SelectedValue, DropDownListGrouping.SelectedValue);

            GlobalProjectSettings project = new GlobalProjectSettings();
            int concurrentBuilds;
		    if (!int.TryParse(TextBoxConcurrentBuilds.Text, out concurrentBuilds))
		        throw new FormatException("The maximum number of concurrent builds must be a number between 0 - 999.");
            project.ConcurrentBuilds = concurrentBuilds;
		    project.ImpersonationUsername = TextBoxImpersonationUsername.Text;
            // A password is passed only while the optional box is shown.
            if (OptionalTextBoxPassword.IsVisible)
                project.SetPassword(OptionalTextBoxPassword.Value);
            project.HideLogFromAnonymousUsers = CheckBoxHideLogForAnonymous.Checked;
		    // Non-numeric text makes Convert.ToInt32 throw, and the click handler shows that
		    // message.
		    project.DefaultPollingInterval = Convert.ToInt32(TextBoxPollingInterval.Text);
            BuildServer.UpdateServerOptions(AuthenticationToken, mail, appearance, project, null);

			if (Page.Cache["CustomLogo"] != null)
				Page.Cache.Remove("CustomLogo");
		}

		protected void ButtonCancel_Click(object sender, EventArgs e)
		{
			// Cancel always returns to the administration start page and ignores any ReturnURL.
			Response.Redirect("~/AdministrationDefault.aspx", true);
		}
	}
}
