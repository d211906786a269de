/*
 * Static helpers shared by the pages. They remember the current project between requests through
 * the query string and session, turn service messages into HTML line breaks, escape double quotes,
 * map notification types to display labels, and build absolute links to sibling pages on this
 * machine. The only state involved is the ProjectName session entry.
 */
using System;
using System.Text.RegularExpressions;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using SolviRia.FinalBuilderServer;
using SolviRia.FinalBuilderServer.ServerAPI;
using SolviRia.FinalBuilderServer.Mail.Notifications;


namespace SolviRia.FinalBuilderServer.Web
{
    public class MiscUtils
    {
        public MiscUtils()
        {
        }

        public static string GetCurrentProject(Page page)
        {
            // Take the projectname from the query string, or use the session variable
            string sProjectName = page.Request.QueryString["ProjectName"];
            // An empty ProjectName in the query string counts as absent and falls back to session.
            // A non-empty one is stored, so later requests without it keep the same project.
            if (sProjectName != null && sProjectName.Length > 0)
            {
                //replace the session variable
                page.Session.Add(@"ProjectName", sProjectName);
            }
            else
            {
                if (page.Session["ProjectName"] != null)
                    sProjectName = page.Session["ProjectName"].ToString();
                else
                    sProjectName = null;
            }
            
            return sProjectName;
        }

        public static string ConvertToHtml(string Message)
        {
            // Order matters: escaped \n is turned into a break before \\ collapses to \. So a\nb
            // becomes a<br />b, while a\\nb ends as the literal text a\nb rather than a line
            // break.
            string sMessage = Message;

            // newlines should be <br/>
            sMessage = sMessage.Replace(System.Environment.NewLine, @"<br />");

            // escaped \n should be <br/>
            sMessage = Regex.Replace(sMessage, @"(?<!\\)\\n", @"<br />");

            // escaped \\ should be \
            sMessage = sMessage.Replace(@"\\", @"\");

            return sMessage;
        }

        public static string EscapeString(string Text)
        {
            // Null or empty gives an empty string. Otherwise each double quote gets a backslash in
            // front, so say "hi" becomes say \"hi\", and existing backslashes are left alone.
            if (string.IsNullOrEmpty(Text))
                return string.Empty;

            string sText = Text;
            sText = sText.Replace("\"", "\\\"");
            return sText;
        }

        public static string FormatNotificationType(NotificationType type)
        {
            switch (type)
            {
                case NotificationType.Success:
                    return @"Build Successful";
                case NotificationType.Failure:
                    return @"Build Failure";
                case NotificationType.StartedAuto:
                    return @"Build Started by Trigger";
                case NotificationType.StartedManual:
                    return @"Build Started by User";
                case NotificationType.Stopped:
                    return @"Build Stopped";
                case NotificationType.BuildEdit :
                    return @"Build Edited";
                case NotificationType.BuildError :
                    return @"Build Configuration Error";
            }

            // Any NotificationType value not listed above shows as Unknown.
            return @"Unknown";
        }

        public static string GetPageURL(Page currentPage, string destinationPage)
        {
            UriBuilder uriBuilder = new UriBuilder(currentPage.Request.Url);
            // The host is replaced with this machine's name, while the scheme and port of the
            // current request are kept.
            uriBuilder.Host = System.Environment.MachineName;
            // Everything from the last slash of the current path onward is dropped before
            // destinationPage is appended. For example, /fb/Default.aspx with "/Projects.aspx"
            // gives /fb/Projects.aspx, so destinationPage needs its own leading slash. The current
            // query string is carried over by UriBuilder.
            uriBuilder.Path = uriBuilder.Path.Remove(uriBuilder.Path.LastIndexOf('/')) + destinationPage;
            return uriBuilder.ToString();
        }
    }
}
