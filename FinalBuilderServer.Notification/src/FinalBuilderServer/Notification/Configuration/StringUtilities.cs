using System;
using System.Text.RegularExpressions;

namespace FinalBuilderServer.Notification.Configuration
{
    internal static class StringUtilities
    {
        /// <summary>
        /// Spells an enum member as words: EqualTo gives "Equal To".
        /// </summary>
        internal static string ConvertEnum<T>(object enumValue)
        {
            return Regex.Replace(Enum.GetName(typeof(T), enumValue), @"((?<![A-Z])[A-Z])", " $1").Trim();
        }
    }
}
