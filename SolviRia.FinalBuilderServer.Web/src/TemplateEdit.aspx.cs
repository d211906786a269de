/*
 * Edits the subject and body of one notification mail template, named by the Template query
 * parameter. It works on a single project when a Project parameter is present, and on the
 * server-wide settings otherwise. On the first request the current template is read from the
 * project's or the server's notification settings, and the available variables are bound into
 * grids; postbacks keep the user's edits. Saving or resetting goes through the build server API
 * and then redirects to ReturnURL, which must be a relative URL or falls back to the application
 * root.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using SolviRia.FinalBuilderServer.Management.Roles;
using SolviRia.FinalBuilderServer.ServerAPI;
using SolviRia.FinalBuilderServer.Web.Classes;
using SolviRia.FinalBuilderServer.Mail;
using SolviRia.FinalBuilderServer.Mail.Notifications;

namespace SolviRia.FinalBuilderServer.Web
{
    public partial class TemplateEdit : CommonPage
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            // Binding only on the first request matters: rebinding on a postback would overwrite
            // the user's edits in the text boxes before the click handlers read them.
            if (!string.IsNullOrEmpty(Template) && !IsPostBack)
            {
                BindTemplate();
                BindVariables();
                
                TextBoxSubject.Focus();
            }
        }

        /// <summary>
        /// Project-scoped editing only requires ViewProjects, while editing the server-wide
        /// templates requires ConfigureGlobalNotificationTemplates.
        /// </summary>
        protected override FinalBuilderServer.Management.Roles.Permission[] RequiredPermissions
        {
            get
            {
                if (IsProjectScoped)
                    return new Permission[] {Permission.ViewProjects};
                return new Permission[] {Permission.ConfigureGlobalNotificationTemplates};
            }
        }

        private void BindTemplate()
        {
            // Reset is only offered for global templates, matching ButtonReset_Click, which does
            // nothing in project scope.
            ButtonReset.Visible = !IsProjectScoped;
            ProjectNotificationSettings notificationSettings;
            if (IsProjectScoped)
            {
                notificationSettings = GetProject(AuthenticationToken, ProjectName).NotificationSettings;
                // A project without its own settings gets an empty settings object so GetTemplate
                // can still be called on it.
                if (notificationSettings == null)
                    notificationSettings =new ProjectNotificationSettings();
            }
            else
                notificationSettings =BuildServer.GetServerOptions().Notification;


            // Template must be a NotificationType member name; IsDefined checks this first so
            // Parse cannot throw, and any other value leaves the fields as the markup defines
            // them.
            if (Enum.IsDefined(typeof(NotificationType), Template))
            {
                NotificationType type = (NotificationType)Enum.Parse(typeof(NotificationType), Template);
                MailTemplate template = notificationSettings.GetTemplate(type);
                if (template != null)
                {
                    TextBoxBody.Text = template.MessageBody;
                    TextBoxSubject.Text = template.MessageSubject;
                    LabelTemplateName.Text = string.Format("{0} Template", ContentFormatters.FormatNotificationType(type));
                }
            }

        }
        
        private void BindVariables()
        {
            if (Enum.IsDefined(typeof(NotificationType), Template))
            {
                NotificationType type = (NotificationType)Enum.Parse(typeof(NotificationType), Template);
                GridViewVariables.DataSource = NotificationVariable.GetNotificationVariables(type);
                GridViewVariables.DataBind();

                if (IsProjectScoped)
                {
                    // Project variables are listed only in project scope; the row stays hidden
                    // unless at least one variable comes back, and the array is sorted with the
                    // element type's default ordering.
                    ServerAPI.VariableInformation[] projectVariables = BuildServer.GetProjectVariables(ProjectName, true);

                    if (projectVariables != null && projectVariables.Length > 0)
                    {
                        Array.Sort<ServerAPI.VariableInformation>(projectVariables);
                        RowProjectVariables.Visible = true;
                        GridViewProjectVariables.DataSource = projectVariables;
                        GridViewProjectVariables.DataBind();
                    }
                }
            }


        }

        protected void ButtonSaveOptions_Click(object sender, EventArgs e)
        {
            if (string.IsNullOrEmpty(Template))
                return;

          
            // Any failure from the server is shown in LabelError and the page stays open with the
            // edits; the redirect sits after the try block, so it is reached only when the update
            // succeeded.
            try
            {
                if (IsProjectScoped)
                    BuildServer.UpdateProjectNotificationTemplate(AuthenticationToken, ProjectName, Template, TextBoxSubject.Text, TextBoxBody.Text);
                else
                    BuildServer.UpdateGlobalTemplate(AuthenticationToken, Template, TextBoxSubject.Text, TextBoxBody.Text);

            }
            catch(Exception exception)
            {
                LabelError.Text = "Unable to save project notification templates: " + exception.Message;
                return;
            }
            Response.Redirect(ReturnURL);

        }

        protected void ButtonCancel_Click(object sender, EventArgs e)
        {
            Response.Redirect(ReturnURL);
        }

        public bool IsProjectScoped
        {
            get { return !string.IsNullOrEmpty(Request.QueryString["Project"]); }
        }

        public string ProjectName
        {
            get { return HttpUtility.UrlDecode(Request.QueryString["Project"]); }
        }

        public string Template
        {
            get { return HttpUtility.UrlDecode(Request.QueryString["Template"]); }
        }

        public string ReturnURL
        {
            get
            {
                string returnUrl = Request.QueryString["ReturnURL"];
                return IsLocalUrl(returnUrl) ? returnUrl : "~/";
            }
        }

        private static bool IsLocalUrl(string url)
        {
            if (string.IsNullOrEmpty(url))
                return false;
            foreach (char c in url)
            {
                if (char.IsControl(c))
                    return false;
            }
            if (url.StartsWith("//") || url.StartsWith("/\\") || url.StartsWith("\\"))
                return false;
            Uri uri;
            return Uri.TryCreate(url, UriKind.Relative, out uri);
        }

        protected void ButtonReset_Click(object sender, EventArgs e)
        {
            if(!IsProjectScoped)
            {
                BuildServer.ResetGlobalNotificationTemplate(AuthenticationToken, Template);
                Response.Redirect(ReturnURL, true);
            }
        }
    }
}
