/*
 * Lists each server-level notification email template for one project and shows which ones the
 * project overrides with its own copy. BindTemplates reads the server templates and, for each one,
 * takes the project's copy when the project defines it. Each row is wrapped in EmailTemplateBind,
 * which carries a project-scope flag. Editing a row first seeds a project copy from the server
 * default if none exists, then redirects to the template editor. Deleting a row removes the
 * project copy and rebinds, so that row falls back to the server default.
 */
namespace SolviRia.FinalBuilderServer.Web {
	using System;
	using System.Collections.Generic;
	using System.Web;
	using System.Web.UI.WebControls;
	using SolviRia.FinalBuilderServer.ServerAPI;
	using SolviRia.FinalBuilderServer.Mail;
	using SolviRia.FinalBuilderServer.Mail.Notifications;
	using SolviRia.FinalBuilderServer.Management.Roles;
	using SolviRia.FinalBuilderServer.Web.Classes;


	public class ProjectTemplateEdit : SolviRia.FinalBuilderServer.Web.Classes.ProjectPage {
		protected System.Web.UI.WebControls.Label LabelTitle;
		protected System.Web.UI.WebControls.GridView GridViewTemplates;
		protected System.Web.UI.WebControls.Label LabelNotes;
		protected System.Web.UI.WebControls.Button ButtonReturn;

		protected void Page_Load(object sender, EventArgs e) {
			// The grid is bound only on the first request; the row handlers either rebind
			// themselves or leave the page by redirect.
			if (!IsPostBack) {
				BindTemplates();
			}
		}

		protected override Permission[] RequiredPermissions {
			get {
				return new Permission[] { Permission.ModifyProjectNotificationTemplates };
			}
		}

		private void BindTemplates() {
			// With no project name in the request there is nothing to look up, so the grid stays
			// unbound.
			if (String.IsNullOrEmpty(ProjectName)) {
				return;
			}

			ProjectDef project = GetProject(AuthenticationToken, ProjectName);

			ProjectNotificationSettings serverOptions = CommonPage.BuildServer.GetServerOptions().Notification;
			ProjectNotificationSettings projectOptions = project.NotificationSettings;

			List<EmailTemplateBind> templates = new List<EmailTemplateBind>();

			// A project that has never had notification settings gets every row from the server
			// defaults, all flagged as not project-scoped.
			if (projectOptions != null) {
				foreach (MailTemplate template in serverOptions.Templates) {
					// Template names must match a NotificationType member exactly; Enum.Parse
					// throws on any other name.
					if (projectOptions.IsDefined((NotificationType)Enum.Parse(typeof(NotificationType), template.Name))) {
						templates.Add(new EmailTemplateBind(true, projectOptions.GetTemplate((NotificationType)Enum.Parse(typeof(NotificationType), template.Name))));
					} else {
						templates.Add(new EmailTemplateBind(false, template));
					}
				}
			} else {
				foreach (MailTemplate template in serverOptions.Templates) {
					templates.Add(new EmailTemplateBind(false, template));
				}
			}

			GridViewTemplates.DataSource = templates;
			GridViewTemplates.DataBind();
		}

		protected void GridViewTemplates_RowEditing(object sender, GridViewEditEventArgs e) {
			// The grid's data key is the template name, which doubles as the NotificationType name
			// parsed below.
			string name = GridViewTemplates.DataKeys[e.NewEditIndex].Value as string;

			ProjectDef project = GetProject(AuthenticationToken, ProjectName);
			// Creating empty settings lets IsDefined be called on a project that has none yet.
			if (project.NotificationSettings == null) {
				project.NotificationSettings = new ProjectNotificationSettings();
			}

			NotificationType notificationType = (NotificationType)Enum.Parse(typeof(NotificationType), name);

			// Seeding from the server default means the project holds its own copy before editing
			// starts, with the same subject and body.
			if (!project.NotificationSettings.IsDefined(notificationType)) {
				// initialize the project specific settings with the server defaults
				MailTemplate template = CommonPage.BuildServer.GetServerOptions().Notification.GetTemplate(notificationType);

				CommonPage.BuildServer.UpdateProjectNotificationTemplate(AuthenticationToken, ProjectName, template.Name, 
					template.MessageSubject, template.MessageBody);
			}

			// The return URL is encoded twice: the project name inside it, then the whole URL. Its
			// own ? and = then travel as a single ReturnURL value.
			Response.Redirect(String.Format("~/TemplateEdit.aspx?Project={0}&Template={1}&ReturnURL={2}", HttpUtility.UrlEncode(ProjectName), 
				HttpUtility.UrlEncode(name), 
				HttpUtility.UrlEncode("~/ProjectTemplateEdit.aspx?ProjectName=" + HttpUtility.UrlEncode(ProjectName))));
		}

		protected string GetDefaultImage(object TemplateBind) {
			EmailTemplateBind template = TemplateBind as EmailTemplateBind;
			// The tick marks rows that still use the server default; project overrides show a
			// blank image.
			if (!template.IsProjectScoped) {
				return "~/images/Tick.gif";
			} else {
				return "~/images/blank.gif";
			}

		}

		protected string FormatMessageBody(object messageBodyObj) {
			string messageBody = messageBodyObj as string;
			// Long bodies are cut to 77 characters plus "...", so a 120-character body shows as 80
			// characters. Encoding after the cut keeps an HTML entity from being split.
			if (messageBody.Length < 80) {
				return HttpUtility.HtmlEncode(messageBody);
			} else {
				return HttpUtility.HtmlEncode(messageBody.Substring(0, 77) + "...");
			}
		}

		protected string FormatTemplateName(object NameObj) {
			// The stored name is parsed back to the enum so the display text comes from
			// ContentFormatters, followed by " Template".
			NotificationType type = (NotificationType)Enum.Parse(typeof(NotificationType), NameObj as string);

			return String.Format("{0} Template", ContentFormatters.FormatNotificationType(type));
		}

		protected bool GetDeleteVisibility(object TemplateBind) {
			EmailTemplateBind template = TemplateBind as EmailTemplateBind;
			// Only project overrides can be deleted; a server-default row has no project copy to
			// remove.
			return template.IsProjectScoped;
		}

		protected void ButtonReturn_Click(object sender, EventArgs e) {
			Response.Redirect(ReturnURL);
		}

		protected void GridViewTemplates_RowDeleting(object sender, GridViewDeleteEventArgs e) {
			string name = GridViewTemplates.DataKeys[e.RowIndex].Value as string;

			CommonPage.BuildServer.RemoveProjectNotificationTemplate(AuthenticationToken, ProjectName, name);

			// Rebinding after removal shows the server default in that row again.
			BindTemplates();
		}

		/// <summary>
		/// Row item for the grid. It copies name, subject and body from either a server or a
		/// project template and adds the scope flag, so every row binds to one type.
		/// </summary>
		private class EmailTemplateBind : MailTemplate {
			private bool _IsProjectScoped;

			public bool IsProjectScoped {
				get { return _IsProjectScoped; }
				set { _IsProjectScoped = value; }
			}

			public EmailTemplateBind(bool isProjectScoped, MailTemplate template) {
				this.IsProjectScoped = isProjectScoped;
				this.Name = template.Name;
				this.MessageBody = template.MessageBody;
				this.MessageSubject = template.MessageSubject;
			}
		}
	}
}
