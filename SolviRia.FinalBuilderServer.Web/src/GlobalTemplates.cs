/*
 * Admin page that lists the global notification templates from the server options in a grid, open
 * only to users with the ConfigureGlobalNotificationTemplates permission. Editing a row opens
 * TemplateEdit.aspx for that template, with a URL-encoded return link back to this page. The
 * helper methods shorten message bodies and turn stored template names into readable titles.
 */
namespace SolviRia.FinalBuilderServer.Web
{
  using System;
  using SolviRia.FinalBuilderServer.ServerAPI;
  using SolviRia.FinalBuilderServer.Mail.Notifications;
  using SolviRia.FinalBuilderServer.Web.Classes;
  using SolviRia.FinalBuilderServer.Management.Roles;
  using System.Web;

  public class GlobalTemplates : CommonPage
  {
    protected System.Web.UI.WebControls.GridView GridViewTemplates;
    protected System.Web.UI.WebControls.Button ButtonReturn;

    protected void Page_Load(object sender, System.EventArgs e)
    {
      if (!IsPostBack)
      {
        GridViewTemplates.DataSource = CommonPage.BuildServer.GetServerOptions().Notification.Templates;
        GridViewTemplates.DataBind();
      }
    }

    protected override SolviRia.FinalBuilderServer.Management.Roles.Permission[] RequiredPermissions
    {
      get { return new Permission[] { SolviRia.FinalBuilderServer.Management.Roles.Permission.ConfigureGlobalNotificationTemplates }; }
    }

    protected void ButtonReturn_Click(object sender, System.EventArgs e)
    {
      Response.Redirect("~/AdministrationDefault.aspx", true);
    }

    protected void GridViewTemplates_RowEditing(object sender, System.Web.UI.WebControls.GridViewEditEventArgs e)
    {
      // The row's data key is the template name; an empty key leaves the page where it is.
      var template = GridViewTemplates.DataKeys[e.NewEditIndex].Value as string;
      if (!string.IsNullOrEmpty(template))
      {
        Response.Redirect(
          string.Format("~/TemplateEdit.aspx?Template={0}&ReturnURL={1}", template, HttpUtility.UrlEncode("~/GlobalTemplates.aspx")));
      }
    }

    protected string FormatMessageBody(object messageBodyObj)
    {
      var body = messageBodyObj as string;

      // Bodies under 60 characters are shown whole; a 100-character body becomes its first 57
      // characters plus "...", 60 in all, and is HTML-encoded after cutting.
      if (body.Length < 60)
      {
        return HttpUtility.HtmlEncode(body);
      }

      return HttpUtility.HtmlEncode(body.Substring(0, 57) + "...");
    }

    protected string FormatTemplateName(object NameObj)
    {
      // The name must match a NotificationType member exactly, or Enum.Parse throws.
      var notificationType = (NotificationType)Enum.Parse(typeof(NotificationType), NameObj as string);
      return string.Format("{0} Template", ContentFormatters.FormatNotificationType(notificationType));
    }
  }
}
