/*
 * Helpers that add an optional child element or attribute to a node. Each skips the value when it
 * is null or empty, unless the caller asks to keep empty ones. The chart settings and graph
 * classes use them for their optional fields.
 */
using System.Xml;

namespace SolviRia.FinalBuilderServer.Web.amChart.ObjectModel
{
    public static class XmlWriterUtilities
    {
        public static void AppendElement(XmlDocument document, XmlElement parent, string name,string value, bool cdata, bool includeEmpty)
        {
            if (string.IsNullOrEmpty(value) && !includeEmpty)
            {
                return;
            }

            XmlElement element = document.CreateElement(name);

            // CDATA keeps braces and markup characters in the value as written, while a plain text
            // node is escaped when the document is saved.
            if (cdata)
            {
                XmlCDataSection section = document.CreateCDataSection(value);
                element.AppendChild(section);
            }
            else
            {
                XmlText textNode = document.CreateTextNode(value);
                element.AppendChild(textNode);
             
            }

            parent.AppendChild(element);

        }

        public static void AppendAttribute(XmlDocument document, XmlElement parent, string name,string value, bool includeEmpty)
        {
            // If an attribute with the same name is already present, Append replaces it rather
            // than adding a duplicate.
            if (string.IsNullOrEmpty(value) && !includeEmpty)
            {
                return;
            }

           

            XmlAttribute attribute = document.CreateAttribute(name);
            
            attribute.Value = value;

            parent.Attributes.Append(attribute);
        }
    }
}
