/*
 * Every value is kept as invariant-culture text, so a stored number, flag or date reads back the
 * same whatever the machine's locale. Typed setters go through Format, and getters parse with
 * Convert under the invariant culture.
 */
using System;
using System.Globalization;
using System.Xml.Serialization;

namespace SolviRia.FinalBuilderServer.ServerAPI
{
    /// <summary>
    /// A named setting kept as invariant text; the As... accessors convert it to and from its type.
    /// </summary>
    [Serializable]
    public class Property
    {
        public Property()
        {
        }

        public Property(string name, PropertyType type, object value)
        {
            Name = name;
            Type = type;
            Value = Format(value);
        }

        public string Name { get; set; }

        public PropertyType Type { get; set; }

        public string Value { get; set; }

        [XmlIgnore]
        public int AsInteger
        {
            // A null Value gives 0, while non-numeric text throws FormatException.
            get { return Convert.ToInt32(Value, CultureInfo.InvariantCulture); }
            set { Value = Format(value); }
        }

        [XmlIgnore]
        public string AsString
        {
            get { return Value; }
            set { Value = value; }
        }

        [XmlIgnore]
        public bool AsBool
        {
            // A null Value gives false. Only text such as "True" or "false" parses; other text
            // throws.
            get { return Convert.ToBoolean(Value, CultureInfo.InvariantCulture); }
            set { Value = Format(value); }
        }

        [XmlIgnore]
        public DateTime AsDateTime
        {
            // A null Value gives DateTime.MinValue.
            get { return Convert.ToDateTime(Value, CultureInfo.InvariantCulture); }
            set { Value = Format(value); }
        }

        private static string Format(object value)
        {
            // Dates keep their full precision and offset.
            if (value is DateTime)
            {
                // The round-trip pattern writes seven fractional digits and, for UTC or local
                // kinds, a Z or an offset, so parsing restores the same instant.
                return ((DateTime)value).ToString("o", CultureInfo.InvariantCulture);
            }
            // A true flag becomes "True", and a null value becomes an empty string.
            return Convert.ToString(value, CultureInfo.InvariantCulture);
        }
    }
}
