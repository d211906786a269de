using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using System.Text;
using SolviRia.FinalBuilderServer.Build.Resources;

namespace SolviRia.FinalBuilderServer.Mail.Notifications
{

    /// <summary>
    /// Represents a variable for a project notification.
    /// </summary>
    [Serializable]
    public struct NotificationVariable
    {

        #region Member Variables
        
        private readonly String _name;
        private readonly String _description;
        private readonly NotificationType? _applicableTypes;
        private readonly FormatMethod _formatMethod;

        #endregion

        #region Regular Expressions

        /// <summary>
        /// Matches the start tag followed by exactly one digit and '@'. The digit is removed with
        /// the tag and never read; depth comes only from how many tags are open.
        /// </summary>
        private static readonly Regex startGroupRegex = new Regex(@"@STARTGROUP@\d@", RegexOptions.Compiled);
        /// <summary>
        /// Matches the end tag anywhere in a line. The whole line is then dropped.
        /// </summary>
        private static readonly Regex endGroupRegex = new Regex(@"@ENDGROUP", RegexOptions.Compiled);

        #endregion

        /// <summary>
        /// Filled by the static constructor. The field initializer runs before the static
        /// constructor body, so the collection exists when the Add calls run.
        /// </summary>
        private static readonly NotificationVariableCollection _knownVariables = new NotificationVariableCollection();

        /// <summary>
        /// Initializes a new instance of the <see cref="T:NotificationVariable"/> struct.
        /// </summary>
        /// <param name="name">The name.</param>
        /// <param name="description">The description.</param>
        /// <param name="applicableTypes">The button.</param>
        /// <param name="format">The format.</param>
        public NotificationVariable(String name, String description, NotificationType? applicableTypes, FormatMethod format)
        {
            _name = name;
            _description = description;
            _applicableTypes = applicableTypes;
            _formatMethod = format;
        }

        /// <summary>
        /// The name of the variable to use in the message. It should be enclosed in percentages ie to use name you would
        /// use '%name%' in the subject or message body of the notification.
        /// </summary>
        /// <value>The name.</value>
        public String Name
        {
            get { return _name; }
        }

        /// <summary>
        /// Gets the shortened description of the variable.
        /// </summary>
        /// <value>The description.</value>
        public String Description
        {
            get { return _description; }
        }

        /// <summary>
        /// A flags enumeration that specifies which notification events can use this variable. Very useful on occasions where
        /// a variable would not make any sense, therefore not exposing it from the UI.
        /// </summary>
        /// <value>The applicable types.</value>
        public NotificationType? ApplicableTypes
        {
            get { return _applicableTypes; }
        }

        /// <summary>
        /// Gets the format method for replacing variables in a string.
        /// </summary>
        /// <value>The format method.</value>
        public FormatMethod FormatMethod
        {
            get { return _formatMethod; }
        }

        /// <summary>
        /// Determines whether the specified notification event is applicable for this variable.
        /// </summary>
        /// <param name="type">The type.</param>
        /// <returns>
        /// 	<c>true</c> if the specified type is applicable; otherwise, <c>false</c>.
        /// </returns>
        public Boolean IsApplicable(NotificationType type)
        {
            // If the variable hasn't been told to only apply under certain circumstances then it applies always so
            // return true.
            if (!ApplicableTypes.HasValue)
                return true;

			// Flags test: every bit of type must be among the applicable types. For EndTime
			// (Success | Failure | Stopped), Failure is applicable, but BuildEdit or Success |
			// BuildEdit is not.
			return ((_applicableTypes & type) == type);
        }

        public override String ToString()
        {
            return Name;
        }

        /// <summary>
        /// Equality uses the name only, so two variables with the same name but different
        /// applicable types or format methods are equal. This matches the collection key, and
        /// GetHashCode follows the same rule.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (obj is NotificationVariable)
                return String.Equals(_name, ((NotificationVariable)obj).Name);

            return false;
        }

        public override int GetHashCode()
        {
            return _name.GetHashCode();
        }

        /// <summary>
        /// Converts a string to HTML. Carriage returns are replaced with &lt;br /&gt; tags and tabs are replaced by the equilivent number of &amp;nbsp; tags.
        /// </summary>
        /// <param name="value">The value.</param>
        /// <returns></returns>
        public static String ConvertToHtml(String value)
        {
            // The platform newline is replaced first. The regex then turns the two-character text
            // backslash-n into a break, unless it is preceded by another backslash. Each tab
            // always becomes four non-breaking spaces.
            value = value.Replace(Environment.NewLine, "<br />");
            value = Regex.Replace(value, @"(?<!\\)\\n", "<br />");
            value = Regex.Replace(value, @"\t", "&nbsp;&nbsp;&nbsp;&nbsp;");

            return value;
        }

        /// <summary>
        /// Parses strings of the format @STARTGROUP@n@...@ENDGROUP where n is a single digit. Each line between the tags
        /// is indented by one further tab for every group it is nested in.
        /// </summary>
        /// <param name="value">The value.</param>
        /// <returns></returns>
        public static String ParseMessageGroups(String value)
        {
            // Example: lines "@STARTGROUP@1@Compile", "@STARTGROUP@2@Errors", "x", "@ENDGROUP",
            // "@ENDGROUP" give: blank, "\tCompile", blank, "\t\tErrors", "\t\tx", blank, blank.
            StringBuilder output = new StringBuilder();
            // Split uses the first separator in this array that matches at each position. Listing
            // Environment.NewLine before "\n" makes a CRLF pair split as one separator instead of
            // leaving a carriage return behind. StringSplitOptions.None keeps empty lines.
            String[] lines = value.Split(new String[] { Environment.NewLine, "\n", @"\n", @"\r\n" }, StringSplitOptions.None);

            Int32 indentation = 0;

            foreach (String line in lines)
            {
                String currentLine = line;

                // Depth is raised before the line is written, so any text left after the tag is
                // indented at the new depth. A blank line is written before each group.
                if (startGroupRegex.Match(line).Success)
                {
                    indentation++;
                    output.AppendLine();
                    currentLine = startGroupRegex.Replace(line, String.Empty);
                }
                else if (endGroupRegex.Match(line).Success)
                {
                    // The end tag line is written as a blank line only. An unmatched end tag can
                    // push depth below zero; the tab loop then adds nothing until start tags bring
                    // it back above zero.
                    indentation--;
                    output.AppendLine();
                    continue;
                }

                String tabs = String.Empty;

                for (int i = 0; i < indentation; i++)
                {
                    tabs += "\t";
                }

                // AppendLine adds Environment.NewLine, so the result always ends with a newline
                // and never contains literal backslash-n separators.
                output.AppendLine(tabs + currentLine);
            }

            return output.ToString();
        }

        #region 'Known' variables

        /// <summary>
        /// Gets the project name.
        /// </summary>
        /// <value>The project name.</value>
        public static NotificationVariable ProjectName
        {
            // Each of these lookups depends on the name being registered in the static
            // constructor. A name that is not registered makes the KeyedCollection indexer throw
            // KeyNotFoundException.
            get { return _knownVariables["ProjectName"]; }
        }

        /// <summary>
        /// Gets the project description.
        /// </summary>
        /// <value>The project description.</value>
        public static NotificationVariable ProjectDescription
        {
            get { return _knownVariables["ProjectDescription"]; }
        }

        /// <summary>
        /// Gets the name of the project file.
        /// </summary>
        /// <value>The name of the project file.</value>
        public static NotificationVariable ProjectFilename
        {
            get { return _knownVariables["ProjectFilename"]; }
        }

        /// <summary>
        /// Gets the failure reason.
        /// </summary>
        /// <value>The failure reason.</value>
        public static NotificationVariable FailureReason
        {
            get { return _knownVariables["FailureReason"]; }
        }

        /// <summary>
        /// Gets the start time.
        /// </summary>
        /// <value>The start time.</value>
        public static NotificationVariable StartTime
        {
            get { return _knownVariables["StartTime"]; }
        }

        /// <summary>
        /// Gets the end time.
        /// </summary>
        /// <value>The end time.</value>
        public static NotificationVariable EndTime
        {
            get { return _knownVariables["EndTime"]; }
        }

        /// <summary>
        /// Gets the elapsed time for the build.
        /// </summary>
        /// <value>The elapsed time.</value>
        public static NotificationVariable ElapsedTime
        {
            get { return _knownVariables["ElapsedTime"]; }
        }

        /// <summary>
        /// Gets the user that the build was started by.
        /// </summary>
        /// <value>The started by.</value>
        public static NotificationVariable StartedBy
        {
            get { return _knownVariables["StartedBy"]; }
        }

        /// <summary>
        /// Gets the user who stopped the build.
        /// </summary>
        /// <value>The stopped by.</value>
        public static NotificationVariable StoppedBy
        {
            get { return _knownVariables["StoppedBy"]; }
        }

        /// <summary>
        /// Gets the user who is responsible for the build.
        /// </summary>
        /// <value>The responsible user.</value>
        public static NotificationVariable ResponsibleUser
        {
            get { return _knownVariables["ResponsibleUser"]; }
        }

        /// <summary>
        /// Gets the comment for why the user is responsible for the build.
        /// </summary>
        /// <value>The responsible comment.</value>
        public static NotificationVariable ResponsibleComment
        {
            get { return _knownVariables["ResponsibleComment"]; }
        }

        /// <summary>
        /// Gets the server version.
        /// </summary>
        /// <value>The server version.</value>
        public static NotificationVariable ServerVersion
        {
            get { return _knownVariables["ServerVersion"]; }
        }

        /// <summary>
        /// Gets the name of the recipient's user.
        /// </summary>
        /// <value>The name of the recipient.</value>
        public static NotificationVariable RecipientName
        {
            get { return _knownVariables["RecipientName"]; }
        }

        /// <summary>
        /// Gets the logon identifier of the recipient's user.
        /// </summary>
        /// <value>The recipient logon id.</value>
        public static NotificationVariable RecipientLogonId
        {
            get { return _knownVariables["RecipientLogonId"]; }
        }

        /// <summary>
        /// Gets the recipient's email address.
        /// </summary>
        /// <value>The recipient email.</value>
        public static NotificationVariable RecipientEmail
        {
            get { return _knownVariables["RecipientEmail"]; }
        }

        /// <summary>
        /// Gets the user who has last edited the build.
        /// </summary>
        /// <value>The edited by.</value>
        public static NotificationVariable EditedBy
        {
            get { return _knownVariables["EditedBy"]; }
        }

        /// <summary>
        /// Gets the time of the last edit to the build.
        /// </summary>
        /// <value>The edit time.</value>
        public static NotificationVariable TimeOfEdit
        {
            get { return _knownVariables["TimeOfEdit"]; }
        }

        /// <summary>
        /// Gets the error message for BuildError events.
        /// </summary>
        /// <value>The error message.</value>
        public static NotificationVariable ErrorMessage
        {
            get { return _knownVariables["ErrorMessage"]; }
        }

        /// <summary>
        /// Gets the trigger messages - these are messages output by triggers for caller managed builds.
        /// </summary>
        /// <value>The trigger messages.</value>
        public static NotificationVariable TriggerMessages
        {
            get { return _knownVariables["TriggerMessages"]; }
        }

        /// <summary>
        /// Gets the build identifier.
        /// </summary>
        /// <value>The build id.</value>
        public static NotificationVariable BuildID
        {
            get { return _knownVariables["BuildID"]; }
        }

        #endregion

        /// <summary>
        /// Returns all the notification variables for a given notification type.
        /// </summary>
        /// <param name="type">The type.</param>
        /// <returns></returns>
        public static NotificationVariable[] GetNotificationVariables(NotificationType type)
        {
            List<NotificationVariable> variables = new List<SolviRia.FinalBuilderServer.Mail.Notifications.NotificationVariable>();

            // KeyedCollection keeps insertion order, so the result follows the registration order
            // in the static constructor.
            foreach (NotificationVariable variable in _knownVariables)
            {
                if (variable.IsApplicable(type))
                    variables.Add(variable);
            }

            return variables.ToArray();
        }

        #region Static initializer

        /// <summary>
        /// A null applicable type means the variable applies to every notification type. Names must
        /// be unique, because KeyedCollection.Add throws on a duplicate key.
        /// </summary>
        static NotificationVariable()
        {
            _knownVariables.Add("ProjectName", NotificationVariables.ProjectName, null);
            _knownVariables.Add("ProjectDescription", NotificationVariables.ProjectDescription, null);
            _knownVariables.Add("ProjectFilename", NotificationVariables.ProjectFilename, null);
            // ParseMessageGroups is the format method here. SetValue applies it when the value is
            // stored, not when the message is built.
            _knownVariables.Add("FailureReason", NotificationVariables.FailureReason, NotificationType.Failure, NotificationVariable.ParseMessageGroups);
            _knownVariables.Add("StartTime", NotificationVariables.StartTime, 
                                                NotificationType.Success | 
                                                NotificationType.Failure | 
                                                NotificationType.StartedManual | 
                                                NotificationType.StartedAuto | 
                                                NotificationType.Stopped | 
                                                NotificationType.BuildError | 
                                                NotificationType.TimeOut);
            _knownVariables.Add("EndTime", NotificationVariables.EndTime,
                                                NotificationType.Success |
                                                NotificationType.Failure |
                                                NotificationType.Stopped);
            _knownVariables.Add("ElapsedTime", NotificationVariables.ElapsedTime,
                                                NotificationType.Success |
                                                NotificationType.Failure |
                                                NotificationType.Stopped);
            _knownVariables.Add("StartedBy", NotificationVariables.StartedBy,
                                                NotificationType.Success |
                                                NotificationType.Failure |
                                                NotificationType.StartedManual |
                                                NotificationType.StartedAuto |
                                                NotificationType.Stopped |
                                                NotificationType.TimeOut);
            _knownVariables.Add("StoppedBy", NotificationVariables.StoppedBy, NotificationType.Stopped);
            _knownVariables.Add("ResponsibleUser", NotificationVariables.ResponsibleUser, NotificationType.ResponsibleForBuild);
            _knownVariables.Add("ResponsibleComment", NotificationVariables.ResponsibleComment, NotificationType.ResponsibleForBuild);
            _knownVariables.Add("ServerVersion", NotificationVariables.ServerVersion, null);
            _knownVariables.Add("RecipientName", NotificationVariables.RecipientName, null);
            _knownVariables.Add("RecipientLogonId", NotificationVariables.RecipientLogonId, null);
            _knownVariables.Add("RecipientEmail", NotificationVariables.RecipientEmail, null);
            _knownVariables.Add("EditedBy", NotificationVariables.EditedBy, NotificationType.BuildEdit);
            _knownVariables.Add("TimeOfEdit", NotificationVariables.TimeOfEdit, NotificationType.BuildEdit);
            _knownVariables.Add("ErrorMessage", NotificationVariables.ErrorMessage, NotificationType.BuildError);
            _knownVariables.Add("TriggerMessages", NotificationVariables.TriggerMessages, NotificationType.Failure | NotificationType.StartedAuto);
            _knownVariables.Add("BuildID", NotificationVariables.BuildID,
                                                NotificationType.Success |
                                                NotificationType.Failure |
                                                NotificationType.StartedManual |
                                                NotificationType.StartedAuto |
                                                NotificationType.Stopped |
                                                NotificationType.BuildError |
                                                NotificationType.TimeOut);
        }

        #endregion
    }

    /// <summary>
    /// A simple notification variable collection which is <see cref="Serializable"/>. <see cref="NotificationVariable"/>s are keyed by name.
    /// </summary>
    [Serializable]
    public class NotificationVariableCollection : System.Collections.ObjectModel.KeyedCollection<String, NotificationVariable>
    {
        /// <summary>
        /// The variable is created with no format method, so values are stored as given.
        /// </summary>
        public void Add(String name, String description, NotificationType? applicableTypes)
        {
            this.Add(new NotificationVariable(name, description, applicableTypes, null));
        }

        public void Add(String name, String description, NotificationType? applicableTypes, FormatMethod format)
        {
            this.Add(new NotificationVariable(name, description, applicableTypes, format));
        }

        /// <summary>
        /// Keyed by name, which matches how NotificationVariable.Equals compares.
        /// </summary>
        protected override string GetKeyForItem(NotificationVariable item)
        {
            return item.Name;
        }
    }
}
