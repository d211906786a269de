/*
 * Converts between licence XML text and License arrays with one shared XmlSerializer whose root
 * element is named Licenses. Unreadable input is turned into LicenseInvalidException.
 */
using System;
using System.IO;
using System.Xml;
using System.Xml.Serialization;

namespace SolviRia.FinalBuilderServer.Management.Licensing
{
    /// <summary>
    /// Reads and writes licence files: a Licenses element holding License elements.
    /// </summary>
    internal static class LicenseSerializer
    {
        /// <summary>
        /// XmlSerializer does not cache serializers built with a root override, so building one per
        /// call would generate a new serialization assembly each time; the single static instance
        /// avoids that.
        /// </summary>
        private static readonly XmlSerializer _Serializer = new XmlSerializer(typeof(License[]), new XmlRootAttribute("Licenses"));

        public static License[] Deserialize(string licenseData)
        {
            try
            {
                // Null data is read as no text and fails like any other unreadable input. A null
                // result becomes an empty array.
                using (var reader = new StringReader(licenseData ?? string.Empty))
                    return (License[])_Serializer.Deserialize(reader) ?? new License[0];
            }
            catch (InvalidOperationException ex)
            {
                // XmlSerializer wraps parse errors in InvalidOperationException. The inner
                // exception, when present, holds the specific cause, so its message is the one
                // reported.
                throw new LicenseInvalidException("The license data could not be read: " + (ex.InnerException ?? ex).Message);
            }
        }

        public static string Serialize(License[] licenses)
        {
            using (var writer = new StringWriter())
            {
                _Serializer.Serialize(writer, licenses);
                return writer.ToString();
            }
        }
    }
}
