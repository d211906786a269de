using System;
using System.Linq;
using System.Xml.Serialization;
using System.Reflection;
using FinalBuilderServer.Notification.Service;

namespace FinalBuilderServer.Notification.Configuration
{
    /// <summary>
    /// This class is actually a type of "command" that is used by the predefined "Group By" 
    /// selections available from the main context menu.  As the user selects to group by one
    /// of the available selections from the context menu, one of these objects are created and
    /// passed by value to the ProjectListView
    /// </summary>
    [Serializable]
    public sealed class ProjectFilter
    {
        /// <summary>
        /// Constructor for serialization
        /// </summary>
        public ProjectFilter()
        {
        }

        /// <summary>
        /// Creates a new filter with the given property, comparison and value
        /// </summary>
        public ProjectFilter(string propertyName, StringComparisonMethod comparisonMethod, string value)
        {
            // Nothing is checked here, and PropertyName is first resolved when Matches runs.
            PropertyName = propertyName;
            Comparison = comparisonMethod;
            Value = value;
        }

        /// <summary>
        /// The name of the ProjectInformation property to group the builds by
        /// </summary>
        public string PropertyName
        {
            get
            {
                return _propertyName;
            }

            set
            {
                _propertyName = value;
                // Clearing the cache makes Matches look up the new property on its next call.
                _propertyInfoCache = null;
            }
        }

        /// <summary>
        /// The method of comparison to use.
        /// </summary>
        public StringComparisonMethod Comparison
        {
            get;
            set;
        }

        /// <summary>
        /// The desired value of where the ProjectInformation will be added
        /// as long as it passes the comparison 
        /// </summary>
        public string Value
        {
            get;
            set;
        }

        /// <summary>
        /// PropertyName must name a public instance property of ProjectInformation. Only string
        /// values can match, since non-string or null values read as null and return false. The
        /// lookup is done once per filter until PropertyName changes.
        /// </summary>
        internal bool Matches(ProjectInformation project)
        {
            //Create a property info cache so we don't repeatedly use reflection for this
            if (_propertyInfoCache == null)
            {
                Type type = typeof(ProjectInformation);
                _propertyInfoCache = type.GetProperty(PropertyName);
            }

            //Get the property value
            string propertyValue = _propertyInfoCache.GetValue(project, null) as string;
            return propertyValue != null && PerformComparison(propertyValue);
        }

        private bool PerformComparison(string value)
        {
            if (value != null)
            {
                // All comparisons ignore case using the invariant culture, and an unrecognised
                // Comparison never matches. For example, Value "core" with Contains matches
                // "MyCore.Build", but StartsWith does not.
                switch (Comparison)
                {
                    case StringComparisonMethod.EqualTo:
                        return string.Equals(Value, value, StringComparison.InvariantCultureIgnoreCase);
                    case StringComparisonMethod.Contains:
                        // Value must be non-null for Contains, StartsWith and EndsWith, which pass
                        // it straight to the string methods.
                        return value.IndexOf(Value, StringComparison.InvariantCultureIgnoreCase) > -1;
                    case StringComparisonMethod.StartsWith:
                        return value.StartsWith(Value, StringComparison.InvariantCultureIgnoreCase);
                    case StringComparisonMethod.EndsWith:
                        return value.EndsWith(Value, StringComparison.InvariantCultureIgnoreCase);
                    default:
                        break;
                }
            }

            return false;
        }

        /// <summary>
        /// Gets the string representation of this ProjectFilter
        /// </summary>
        /// <returns>
        /// The string representation of this ProjectFilter
        /// </returns>
        public override string ToString()
        {
            // Format is PropertyName, then the converted comparison, then Value in single quotes.
            return string.Format(
                "{0} {1} '{2}'",
                PropertyName,
                StringUtilities.ConvertEnum<StringComparisonMethod>(Comparison),
                Value);
        }

        private string _propertyName;
        private PropertyInfo _propertyInfoCache;
    }
}
