/*
 * Builds the data document for a chart. GraphData holds a shared series of x points and a list of
 * graphs, and each graph holds its own values keyed by the same ids. WriteXml writes the series as
 * value elements under series and each graph as a graph element under graphs, all inside one chart
 * root, and returns the text. Graph and DataValue write themselves through the IXmlContentWriter
 * method, and optional graph attributes are skipped when empty.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Xml;

namespace SolviRia.FinalBuilderServer.Web.amChart.ObjectModel
{
    public class GraphData
    {
        /// <summary>
        /// X-axis points. Each DataValue's Id is written as xid, which graph values use to line up
        /// with these points.
        /// </summary>
        private List<DataValue> _series;
        private List<Graph> _graphs;

        public GraphData()
        {
            _series = new List<DataValue>();
            _graphs = new List<Graph>();
        }

        public List<DataValue> Series
        {
            get { return _series; }
        }

        public List<Graph> Graphs
        {
            get { return _graphs; }
        }

        /// <summary>
        /// Example: one series value with id 1, plus one graph with id 0 holding a value with id 1
        /// and text 12, gives chart, then series/value xid 1, then graphs/graph gid 0 containing
        /// value xid 1 with text 12.
        /// </summary>
        public string WriteXml()
        {
            XmlDocument doc = new XmlDocument();
                XmlElement root = doc.CreateElement("chart");
                XmlElement series = doc.CreateElement("series");
                foreach (DataValue value in _series)
                    series.AppendChild(value.WriteXml(doc, "value"));

                root.AppendChild(series);

                XmlElement graphs = doc.CreateElement("graphs");
                foreach (Graph graph in _graphs)
                    graphs.AppendChild(graph.WriteXml(doc, "graph"));

                root.AppendChild(graphs);

                doc.AppendChild(root);

                StringBuilder sb = new StringBuilder();
                // Disposing the writer flushes it, so the builder is read only after the using
                // block ends.
                using (XmlWriter writer = XmlWriter.Create(sb))
                {
                    doc.WriteTo(writer);
                }
                return sb.ToString();
            
        }
    }

    public class Graph : IXmlContentWriter
    {
        private int _id;
        private string _axis;
        private string _title;
        private string _color;
        private string _bulletStyle;
        private int _bulletSize;
        private string _bulletColor;
        private string _balloonText;
        private List<DataValue> _values;

        public Graph()
        {
            _values = new List<DataValue>();
        }

        public int Id
        {
            get { return _id; }
            set { _id = value; }
        }

        public string Axis
        {
            get { return _axis; }
            set { _axis = value; }
        }

        public string Title
        {
            get { return _title; }
            set { _title = value; }
        }

        public string Color
        {
            get { return _color; }
            set { _color = value; }
        }

        public string BulletStyle
        {
            get { return _bulletStyle; }
            set { _bulletStyle = value; }
        }

        public int BulletSize
        {
            get { return _bulletSize; }
            set { _bulletSize = value; }
        }

        public string BulletColor
        {
            get { return _bulletColor; }
            set { _bulletColor = value; }
        }

        public string BalloonText
        {
            get { return _balloonText; }
            set { _balloonText = value; }
        }

        public List<DataValue> Values
        {
            get { return _values; }
            set { _values = value; }
        }

        /// <summary>
        /// Id and bullet size are always written, since an int's text is never empty, so a bullet
        /// size of 0 appears as 0. Each string attribute is left out when null or empty.
        /// </summary>
        public XmlElement WriteXml(XmlDocument document, string name)
        {
            XmlElement element = document.CreateElement(name);
            XmlWriterUtilities.AppendAttribute(document, element, "gid", Convert.ToString(_id), false);
            XmlWriterUtilities.AppendAttribute(document, element, "axis", _axis, false);
            XmlWriterUtilities.AppendAttribute(document, element, "title", _title, false);
            XmlWriterUtilities.AppendAttribute(document, element, "color", _color, false);
            XmlWriterUtilities.AppendAttribute(document, element, "bullet", _bulletStyle, false);
            XmlWriterUtilities.AppendAttribute(document, element, "bullet_size", Convert.ToString(_bulletSize), false);
            XmlWriterUtilities.AppendAttribute(document, element, "bullet_color", _bulletColor, false);
            XmlWriterUtilities.AppendAttribute(document,element, "balloon_text", _balloonText, false);
            foreach (DataValue value in _values)
            {
                element.AppendChild(value.WriteXml(document, "value"));
            }

            return element;
        }
    }

    public class DataValue : IXmlContentWriter
    {
        private int _id;
        private string _value;

        /// <summary>
        /// Carried alongside the value for callers; WriteXml does not write it.
        /// </summary>
        public string BuildID { get; private set; }


        /// <summary>
        /// Values without a build id pass null through to the full constructor.
        /// </summary>
        public DataValue(int id, string value) : this(null, id, value)
        {
            
        }

        public DataValue(string buildID, int id, string value)
        {
            BuildID = buildID;
            _id = id;
            _value = value;
        }

        public int Id
        {
            get { return _id; }
            set { _id = value; }
        }

        public String Value
        {
            get { return _value; }
            set { _value = value; }
        }

        public XmlElement WriteXml(XmlDocument document, String name)
        {
            XmlElement element = document.CreateElement(name);
            // The xid attribute is always written because includeEmpty is true. The value text
            // becomes the element's content and is escaped as needed when the document is written.
            XmlWriterUtilities.AppendAttribute(document, element, "xid", Convert.ToString(_id), true);
            element.InnerText = Value;
            return element;
        }
    }
}
