/*
 * A named list of MetricSetting items that writes itself as an XML element with a name attribute
 * and one child element per setting, and reads that same shape back. The enclosing element itself
 * is written by the caller's serializer.
 */
using System.Collections.Generic;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;

namespace SolviRia.FinalBuilderServer.Web.Classes.Metrics
{
    [XmlRoot("category")]
    public class MetricSettingCollection : List<MetricSetting>, IXmlSerializable
    {
        private string _name;

        public MetricSettingCollection()
        {
        }

        public MetricSettingCollection(string name)
        {
            _name = name;
        }

        public string Name
        {
            get { return _name; }
            set { _name = value; }
        }

        #region IXmlSerializable Members

        public XmlSchema GetSchema()
        {
            return null;
        }

        /// <summary>
        /// Reads the name attribute, returns to the element, then deserializes child elements as
        /// MetricSetting until the end tag. A self-closing element has no children or end tag, so a
        /// single Read consumes it.
        /// </summary>
        public void ReadXml(XmlReader reader)
        {
            XmlSerializer serializer = new XmlSerializer(typeof(MetricSetting));

            //Read attribute contents.
            reader.MoveToAttribute("name");
            Name = reader.ReadContentAsString();

            reader.MoveToElement();

            //Read contents.
            if (!reader.IsEmptyElement)
            {
                reader.Read();

                while (reader.NodeType != XmlNodeType.EndElement)
                {
                    Add((MetricSetting)serializer.Deserialize(reader));
                }

                // Finish off the element.
                reader.ReadEndElement();
            }
            else
            {
                reader.Read();
            }
        }

        public void WriteXml(XmlWriter writer)
        {
            XmlSerializer s = new XmlSerializer(typeof(MetricSetting));

            // write our attribute
            writer.WriteAttributeString("name", Name);

            //write out the settings
            foreach (MetricSetting setting in this)
            {
                // Each setting is written in its own XmlSerializer pass, which is the shape
                // ReadXml expects.
                s.Serialize(writer, setting);
            }
        }

        #endregion
    }
}
