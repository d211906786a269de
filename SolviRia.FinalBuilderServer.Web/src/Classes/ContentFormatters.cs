using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace SolviRia.FinalBuilderServer.Web.Classes
{
    /// <summary>
    /// United formatter class for internal use
    /// </summary>
    public static class ContentFormatters
    {
        [System.Runtime.InteropServices.DllImport("shlwapi.dll", CharSet = System.Runtime.InteropServices.CharSet.Auto)]
        static extern bool PathCompactPathEx([System.Runtime.InteropServices.Out] StringBuilder pszOut, string szPath, int cchMax, int dwFlags);

        /// <summary>
        /// Convert an enumerable to a string with a space seperator
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="collection"></param>
        /// <returns></returns>
        public static string ConvertEnumerable<T>(IEnumerable<T> collection)
        {
            return ConvertEnumerable<T>(collection, " ");
        }

        /// <summary>
        /// Convert an enumerable to a joined string
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="collection"></param>
        /// <param name="joiner"></param>
        /// <returns></returns>
        public static string ConvertEnumerable<T>(IEnumerable<T> collection, string joiner)
        {
            StringBuilder builder = new StringBuilder();
            
            foreach (T item in collection)
            {
                if (builder.Length > 0)
                {
                    builder.Append(joiner);
                }

                builder.Append(item.ToString());
            }

            return builder.ToString();
        }

        /// <summary>
        /// Convert any enum in to a string
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="enumValue"></param>
        /// <returns></returns>
        public static string ConvertEnum<T>(object enumValue)
        {
            // A space goes before each capital letter that does not follow another capital, so
            // BuildFailure becomes "Build Failure" and runs of capitals such as "ABC" stay
            // together.
            return System.Text.RegularExpressions.Regex.Replace(Enum.GetName(typeof(T), enumValue), @"((?<![A-Z])[A-Z])", " $1").Trim();
        }

        /// <summary>
        /// Format a notification type
        /// </summary>
        /// <param name="type"></param>
        /// <returns></returns>
        public static string FormatNotificationType(Mail.Notifications.NotificationType type)
        {
            switch (type)
            {
                case Mail.Notifications.NotificationType.Failure:
                    return "Build Failure";

                case Mail.Notifications.NotificationType.Success:
                    return "Build Successful";

                case Mail.Notifications.NotificationType.StartedAuto:
                    return "Build Started by Trigger";

                case Mail.Notifications.NotificationType.StartedManual:
                    return "Build Started by User";

                case Mail.Notifications.NotificationType.Stopped:
                    return "Build Stopped";

                case Mail.Notifications.NotificationType.BuildEdit:
                    return "Build Edited";

                case Mail.Notifications.NotificationType.BuildError:
                    return "Build Configuration Error";

                case Mail.Notifications.NotificationType.TimeOut:
                    return "Build Timed Out";

                case Mail.Notifications.NotificationType.ResponsibleForBuild:
                    return "Build Responsibility Changed";
            }

            return "Unknown";
        }

        /// <summary>
        /// Convert some build log output to a true html string
        /// </summary>
        /// <param name="message"></param>
        /// <returns></returns>
        public static string ConvertToHtml(string message)
        {
            if (string.IsNullOrEmpty(message))
            {
                return string.Empty;
            }

            // The message is encoded first, so the markup added below is the only HTML in the
            // result.
            string result = System.Web.HttpUtility.HtmlEncode(message);

            if (string.IsNullOrEmpty(result))
            {
                return string.Empty;
            }

            // Let's be real. Non-breakable spaces are really annoying
            result = System.Text.RegularExpressions.Regex.Replace(result, @"[ ](?=[ ])", @"&nbsp;");
            // CRLF is handled before lone LF so that a single break is not left with a stray CR.
            result = result.Replace(Environment.NewLine, "<br />");
            result = result.Replace("\n", "<br />");
            result = result.Replace("\t", "&nbsp;&nbsp;&nbsp;&nbsp;");

            return result;
        }

        /// <summary>
        /// Convert an array of strings to a single one with correct english and optional 
        /// quoting of each element
        /// </summary>
        /// <param name="items"></param>
        /// <param name="seperator"></param>
        /// <param name="lastSeperator"></param>
        /// <param name="quoteElements"></param>
        /// <returns></returns>
        public static string FlattenArray(string[] items, string seperator, string lastSeperator, bool quoteElements)
        {
            StringBuilder result = new StringBuilder();

            for (int i = 0; i < items.Length; i++)
            {
                string actualSeperator;

                // seperator every item except between the last and the one 
                // before that
                if ((i > 0) && (i < items.Length - 1))
                {
                    actualSeperator = seperator;
                }
                else
                if ((i > 0) && (i == items.Length - 1))
                {
                    actualSeperator = lastSeperator;
                }
                else
                {
                    actualSeperator = string.Empty;
                }

                result.AppendFormat("{1}{2}{0}{2}",
                    items[i], actualSeperator, quoteElements ? "'" : string.Empty);
            }

            return result.ToString();
        }

        /// <summary>
        /// Pluralise a word
        /// </summary>
        /// <param name="count"></param>
        /// <param name="value"></param>
        /// <param name="pluralSuffix"></param>
        /// <returns></returns>
        public static string Pluralise(int count, string value, string pluralSuffix)
        {
            // Any count other than 1, including 0 and negatives, takes the suffix.
            return string.Format("{0}{1}",
                value, count != 1 ? pluralSuffix : string.Empty);
        }

        /// <summary>
        /// Format a time span
        /// </summary>
        /// <param name="span"></param>
        /// <returns></returns>
        public static string FormatTimeSpan(TimeSpan span)
        {
            // interval is less than one second
            if (span.TotalSeconds < 1.0d)
            {
                return string.Format("{0} {1}", span.Milliseconds, Pluralise(span.Milliseconds, "millisecond", "s"));
            }

            // interval is less than one minute
            if (span.TotalMinutes < 1.0d)
            {
                return string.Format("{0} {1}, {2}ms", span.Seconds, Pluralise(span.Seconds, "sec", "s"), span.Milliseconds);
            }

            // interval is less than one hour
            if (span.TotalHours < 1.0d)
            {
                return string.Format("{0} {1}, {2} {3}", span.Minutes, Pluralise(span.Minutes, "min", "s"), span.Seconds, Pluralise(span.Seconds, "sec", "s"));
            }

            // interval is less than one day
            if (span.TotalHours < 24.0d)
            {
                return string.Format("{0} {1}, {2} {3}", span.Hours, Pluralise(span.Hours, "hour", "s"), span.Minutes, Pluralise(span.Minutes, "min", "s"));
            }

            // interval is less than one week
            if (span.TotalDays < 7.0d)
            {
                return string.Format("{0} {1}, {2} {3}", span.Days, Pluralise(span.Days, "day", "s"), span.Hours, Pluralise(span.Hours, "hour", "s"));
            }

            // default return to number of weeks
            int weeks = (int)Math.Floor(span.TotalDays / 7.0);

            // The remainder truncates toward zero, so 15.9 days gives 2 weeks, 1 day.
            int days = (int)(span.TotalDays % 7.0);

            return string.Format("{0} {1}, {2} {3}", weeks, Pluralise(weeks, "week", "s"), days, Pluralise(days, "day", "s"));
        }

        /// <summary>
        /// Format an exception and its inner exceptions
        /// </summary>
        /// <param name="message"></param>
        /// <param name="unhandledException"></param>
        public static void FormatException(StringBuilder message, Exception unhandledException)
        {
            if (unhandledException != null)
            {
                message.AppendLine("Exception: " + unhandledException.GetType().Name);
                message.AppendLine("Source: " + unhandledException.Source);
                message.AppendLine("Message:");
                message.AppendLine(unhandledException.Message);
                message.AppendLine();
                message.AppendLine("Stacktrace:");
                message.AppendLine(unhandledException.StackTrace);

                // add inner exces
                if (unhandledException.InnerException != null)
                {
                    message.AppendLine();
                    message.AppendLine("Inner Exception:");
                    message.AppendLine("------");
                    // Inner exceptions recurse, with each level wrapped in dashed lines.
                    ContentFormatters.FormatException(message, unhandledException.InnerException);
                    message.AppendLine("------");
                }

                message.AppendLine();
            }
        }

        /// <summary>
        /// Convert an authentication method to readable text
        /// </summary>
        /// <param name="methodObj"></param>
        /// <returns></returns>
        public static string FormatAuthenticationMethod(object methodObj)
        {
            // A value that is not an AuthenticationMethod throws an invalid cast; an unlisted
            // value gives an empty string.
            Management.Authentication.AuthenticationMethod method = (Management.Authentication.AuthenticationMethod)methodObj;

            switch (method)
            {
                case Management.Authentication.AuthenticationMethod.Standard:
                    return "Standard";

                case Management.Authentication.AuthenticationMethod.ActiveDirectory:
                    return "Active Directory (LDAP)";
            }

            return string.Empty;
        }

        /// <summary>
        /// Shorten the given path to be no longer than max length
        /// </summary>
        /// <param name="path"></param>
        /// <param name="maxLength"></param>
        /// <returns></returns>
        public static string ShortenPath(string path, int maxLength)
        {
            // The capacity is larger than maxLength so there is room for the terminating null the
            // native call writes.
            StringBuilder result = new StringBuilder(maxLength + 2);

            if (Environment.OSVersion.Platform == PlatformID.Win32NT && PathCompactPathEx(result, path, maxLength, 0))
            {
                return result.ToString();
            }

            // If compaction fails, the path is returned unchanged.
            return path;
        }
    }
}
