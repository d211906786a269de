using System;
using System.Collections.ObjectModel;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;

namespace SolviRia.FinalBuilderServer.Web.Classes.Metrics
{
    /// <summary>
    /// Serialized as &lt;settings&gt; holding one &lt;category&gt; per group, keyed by category
    /// name.
    /// </summary>
    [Serializable]
    [XmlRoot("settings")]
    public class MetricSettings : KeyedCollection<string, MetricSettingCollection>, IXmlSerializable
    {
        #region KeyedCollection<string, MetricSettingCollection> Members

        /// <summary>
        /// Keys come from Name, so two categories with the same name make Add throw, and so does
        /// reading such XML.
        /// </summary>
        protected override string GetKeyForItem(MetricSettingCollection item)
        {
            return item.Name;
        }

        #endregion

        #region IXmlSerializable Members

        public XmlSchema GetSchema()
        {
            return null;
        }

        public void ReadXml(XmlReader reader)
        {
            // Deserialize the MetricSettings collection.
            XmlSerializer serializer = new XmlSerializer(typeof(MetricSettingCollection));
            // Step off the <settings> start tag onto the first child. A self-closing <settings/>
            // has no children or end tag, so it is consumed and reading stops there.
            bool isEmpty = reader.IsEmptyElement;
            reader.Read();
            if (isEmpty)
            {
                return;
            }

            // Each pass consumes one whole <category> element, including an empty one.
            while (reader.NodeType != XmlNodeType.EndElement)
            {
                Add((MetricSettingCollection)serializer.Deserialize(reader));
            }

            reader.ReadEndElement();
        }

        public void WriteXml(XmlWriter writer)
        {
            XmlSerializer s = new XmlSerializer(typeof(MetricSettingCollection));

            // Serialize the MetricSettings collection.
            foreach (MetricSettingCollection settingCollection in this)
            {
                s.Serialize(writer, settingCollection);
            }
        }

        #endregion
    }
}
