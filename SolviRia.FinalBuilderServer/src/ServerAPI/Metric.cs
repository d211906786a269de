/*
 * Serializes a named list of metric data by hand. The name becomes an attribute of the metric
 * element and each item a child element, written and read through an XmlSerializer for MetricData.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;

namespace SolviRia.FinalBuilderServer.ServerAPI
{
    [Serializable]
    [XmlRoot("metric")]
    public class Metric : List<MetricData>, IXmlSerializable
    {
        public string Name { get; set; }

        public XmlSchema GetSchema()
        {
            return null;
        }

        public void ReadXml(XmlReader reader)
        {
            XmlSerializer serializer = new XmlSerializer(typeof (MetricData));
            // Captured before moving to the attribute, because after that the reader is no longer
            // on the element.
            bool isEmpty = reader.IsEmptyElement;
            // Get the name attribute
            reader.MoveToAttribute("name");
            Name = reader.ReadContentAsString();

            // Move to first metric
            reader.MoveToElement();
            // Steps into the first child. For an empty element such as <metric name="x"/>, this
            // moves past the element, which is why the method returns next.
            reader.Read();

            // A metric without data has no end element
            if (isEmpty)
                return;

            // Read each metric until we reach the end
            while (reader.NodeType != XmlNodeType.EndElement)
            {
                Add((MetricData)serializer.Deserialize(reader));
            }

            // Consumes the closing metric tag, leaving the reader on the node after it.
            reader.ReadEndElement();
        }

        public void WriteXml(XmlWriter writer)
        {
            XmlSerializer serializer = new XmlSerializer(typeof (MetricData));
            // Writes only the attribute and the children. The enclosing metric element is written
            // by the serializer that calls this method.
            writer.WriteAttributeString("name", Name);
            foreach (MetricData data in this)
            {
                serializer.Serialize(writer, data);
            }
        }
    }
}
