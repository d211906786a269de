/*
 * Builds one variable table per call and mails a filled-in subject and body to each recipient
 * through the SendNotification delegate. The table starts with the project's notification
 * variables, limited to those listed for the type, then adds the server version, then the build
 * values. Recipient name, login and email are overwritten for each user. A failure for one
 * recipient is logged as a warning, and the rest still get their mail.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using SolviRia.FinalBuilderServer.Logging;
using SolviRia.FinalBuilderServer.Management.Users;
using SolviRia.FinalBuilderServer.Remoting;
using SolviRia.FinalBuilderServer.ServerAPI;

namespace SolviRia.FinalBuilderServer.Mail.Notifications
{
    /// <summary>
    /// Sends a project's notification of one type to each recipient subscribed to it, using the
    /// project's template or else the server's, with %Name% replaced by build variable values and
    /// the applicable notification variables.
    /// </summary>
    internal class NotificationEngine
    {
        /// <summary>
        /// Matches a name of word characters between percent signs; Fill looks the name up, so
        /// %BuildID% with BuildID 42 becomes 42.
        /// </summary>
        private static readonly Regex _variableRegex = new Regex(@"%(\w+)%", RegexOptions.Compiled);

        private readonly SendNotification _send;
        private readonly ProjectNotificationSettings _serverSettings;

        public NotificationEngine(SendNotification send, ProjectNotificationSettings serverSettings)
        {
            _send = send;
            _serverSettings = serverSettings;
        }

        public void SendNotifications(ProjectDef project, NotificationType type, BuildVariableValueDef[] buildValues = null)
        {
            List<NotificationRecipient> recipients = project.Notifications.GetRecipients(type);
            MailTemplate template = project.NotificationSettings != null ? project.NotificationSettings.GetTemplate(type) : null;
            if (template == null)
                template = _serverSettings.GetTemplate(type);
            // Nothing is sent when no recipient subscribes to the type, or when neither the
            // project nor the server has a template for it.
            if (recipients.Count == 0 || template == null)
                return;

            // Names are matched without regard to case, so %buildid% and %BuildID% take the same
            // value.
            var values = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            var applicable = new HashSet<string>();
            foreach (NotificationVariable variable in NotificationVariable.GetNotificationVariables(type))
                applicable.Add(variable.Name);
            foreach (KeyValuePair<string, string> pair in project.NotificationVariables.GetSnapshot())
            {
                if (applicable.Contains(pair.Key))
                    values[pair.Key] = pair.Value;
            }
            values[NotificationVariable.ServerVersion.Name] = UpdateInformation.AssemblyVersion;
            // Build values come last, so a start notification's BuildID replaces the previous build's.
            if (buildValues != null)
            {
                foreach (BuildVariableValueDef value in buildValues)
                    values[value.Name] = value.Value;
            }

            foreach (NotificationRecipient recipient in recipients)
            {
                try
                {
                    User user = null;
                    // The user is looked up through the users service callback; a missing user or
                    // an empty email skips that recipient silently.
                    ManagementHelper.UsersService(s => user = s.GetUser(recipient.Username));
                    if (user == null || String.IsNullOrEmpty(user.Email))
                        continue;

                    values[NotificationVariable.RecipientName.Name] = user.FullName;
                    values[NotificationVariable.RecipientLogonId.Name] = user.Username;
                    values[NotificationVariable.RecipientEmail.Name] = user.Email;

                    // Only the body is HTML-converted, and only when the template is HTML; the
                    // subject is always filled as plain text.
                    _send(user.FullName, user.Email, Fill(template.MessageSubject, values, false), Fill(template.MessageBody, values, template.IsHtml));
                }
                catch (Exception ex)
                {
                    ApplicationLogging.Instance.Add("Notifications", String.Format("Failed to send the {0} notification for project '{1}' to '{2}': {3}", type, project.Name, recipient.Username, ex.Message), EntryType.Warning);
                }
            }
        }

        /// <summary>
        /// Unknown names are left as they are.
        /// </summary>
        private static string Fill(string text, Dictionary<string, string> values, bool isHtml)
        {
            return _variableRegex.Replace(text ?? String.Empty, match =>
            {
                string value;
                if (!values.TryGetValue(match.Groups[1].Value, out value))
                    return match.Value;
                // A null value is written as an empty string, then HTML-converted when the body is
                // HTML.
                value = value ?? String.Empty;
                return isHtml ? NotificationVariable.ConvertToHtml(value) : value;
            });
        }
    }
}
