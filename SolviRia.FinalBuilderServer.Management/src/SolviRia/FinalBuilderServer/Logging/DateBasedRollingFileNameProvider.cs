using System;
using System.Globalization;

namespace SolviRia.FinalBuilderServer.Logging
{
    /// <summary>Names the file a rolling log writes to at a given time.</summary>
    public interface IRollingFileNameProvider
    {
        string GetFileName(DateTime date);

        /// <summary>A file-system pattern matching every name this provider gives.</summary>
        string SearchPattern { get; }
    }

    /// <summary>
    /// One file a day: the format's {0} is the date as yyyy-MM-dd, so names sort by date.
    /// </summary>
    public class DateBasedRollingFileNameProvider : IRollingFileNameProvider
    {
        private readonly string _Format;

        public DateBasedRollingFileNameProvider(string format)
        {
            _Format = format;
        }

        public string GetFileName(DateTime date)
        {
            return string.Format(CultureInfo.InvariantCulture, _Format, date.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture));
        }

        public string SearchPattern
        {
            get { return string.Format(CultureInfo.InvariantCulture, _Format, "*"); }
        }
    }
}
