using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;

namespace SolviRia.FinalBuilderServer.ServerAPI
{
    /// <summary>
    /// Metric data returned by the logging service, one entry per category.
    /// </summary>
    [Serializable]
    [XmlRoot("metrics")]
    public class MetricCollection : List<MetricCategory>
    {
    }

    /// <summary>
    /// The metrics of one category keyed by metric name; written as a "category" element with a
    /// "name" attribute and one "metric" element per metric.
    /// </summary>
    [Serializable]
    [XmlRoot("category")]
    public class MetricCategory : KeyedCollection<string, Metric>, IXmlSerializable
    {
        public string Name { get; set; }

        protected override string GetKeyForItem(Metric item)
        {
            return item.Name;
        }

        public XmlSchema GetSchema()
        {
            return null;
        }

        public void ReadXml(XmlReader reader)
        {
            XmlSerializer serializer = new XmlSerializer(typeof(Metric));
            bool isEmpty = reader.IsEmptyElement;
            Name = reader.GetAttribute("name");
            reader.Read();
            if (isEmpty)
                return;

            reader.MoveToContent();
            while (reader.NodeType != XmlNodeType.EndElement)
            {
                Add((Metric)serializer.Deserialize(reader));
                reader.MoveToContent();
            }
            reader.ReadEndElement();
        }

        public void WriteXml(XmlWriter writer)
        {
            XmlSerializer serializer = new XmlSerializer(typeof(Metric));
            writer.WriteAttributeString("name", Name);
            foreach (Metric metric in this)
            {
                serializer.Serialize(writer, metric);
            }
        }
    }
}
