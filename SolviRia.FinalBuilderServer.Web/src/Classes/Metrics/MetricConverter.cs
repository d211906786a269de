/*
 * Turns a MetricCollection into two XML documents for a line chart: GenerateSettings appends one
 * graph definition per configured sub-metric to a settings template, and GenerateData builds
 * x-axis labels and per-graph values. Both source files are loaded in the constructor through
 * HttpContext.Current, so construction needs a current HTTP request. Only the first metric in the
 * collection is used; its name selects a list of MetricSetting entries, and each entry's Order
 * becomes the gid that ties a data graph to its settings graph.
 */
using System;
using System.Linq;
using System.Xml;
using SolviRia.FinalBuilderServer.ServerAPI;
using System.IO;
using System.Xml.Serialization;
using System.Web;

namespace SolviRia.FinalBuilderServer.Web.Classes.Metrics
{
    public class MetricConverter
    {
        /// <summary>
        /// Deserialized into the per-metric setting lists that decide which sub-metrics are charted
        /// and how.
        /// </summary>
        private const string MetricSettingsUrl = @"~/amChart/MetricSettings.xml";
        /// <summary>
        /// Chart settings template; generated graph elements are appended under its
        /// /settings/graphs node.
        /// </summary>
        private const string GraphSettingsUrl = @"~/amChart/amline_settings.xml";
        private MetricCollection _metrics;
        private MetricSettings _metricSettings;
        /// <summary>
        /// Loaded once per instance; each GenerateSettings call appends to this same document and
        /// returns it.
        /// </summary>
        private XmlDocument _graphSettings;

        public MetricConverter(MetricCollection metrics)
        {
            _metrics = metrics;
            // A missing template file yields an empty XmlDocument.
            _graphSettings = LoadGraphSettings();
            LoadMetricSettings();
        }

        /// <summary>
        /// When the file is absent, _metricSettings stays null and both Generate methods add no
        /// graphs.
        /// </summary>
        private void LoadMetricSettings()
        {
            string metricSettingsFilePath = HttpContext.Current.Server.MapPath(MetricSettingsUrl);
            if (File.Exists(metricSettingsFilePath))
            {
                XmlSerializer serializer = new XmlSerializer(typeof(MetricSettings));
                using (FileStream stream = new FileStream(metricSettingsFilePath, FileMode.Open, FileAccess.Read))
                {
                    _metricSettings = serializer.Deserialize(stream) as MetricSettings;
                }
            }
        }

        private XmlDocument LoadGraphSettings()
        {
            string graphSettingsFilePath = HttpContext.Current.Server.MapPath(GraphSettingsUrl);
            XmlDocument document = new XmlDocument();
            if (File.Exists(graphSettingsFilePath))
            {                
                using (FileStream stream = new FileStream(graphSettingsFilePath, FileMode.Open, FileAccess.Read))
                {
                    document.Load(stream);
                }
            }
            return document;

        }

        public XmlDocument GenerateSettings()
        {            
            // The first metric's name selects the setting list; with no matching list the template
            // is returned unchanged.
            if (_metricSettings != null && _metricSettings.Contains(_metrics[0].Name))
            {
                MetricSettingCollection settings = _metricSettings[_metrics[0].Name];
                foreach (MetricSetting setting in settings)
                {
                    // Settings for sub-metrics that the metric lacks are skipped, so the gid
                    // values used can have gaps.
                    if (_metrics[0].Contains(setting.Name))
                    {
                        AppendGraphs(setting.Order, setting.Axis, setting.Title, setting.Color, setting.BalloonText, _graphSettings);
                    }
                }           
            }
            return _graphSettings;
        }

        /// <summary>
        /// Example: a first sub-metric with 3 points and settings A (order 1) and B (order 2) both
        /// present give series values xid 0 to 2 and graphs gid 1 and gid 2, each holding its own
        /// sub-metric's points.
        /// </summary>
        public XmlDocument GenerateData(SeriesType seriesType)
        {
            XmlDocument document = CreateSkeletonData();

            if (_metricSettings != null && _metricSettings.Contains(_metrics[0].Name))
            {
                MetricSettingCollection settings = _metricSettings[_metrics[0].Name];
                // With no sub-metrics the document stays an empty skeleton.
                if (_metrics[0].Count > 0)
                {
                    // The first sub-metric supplies the x-axis labels, and its point count sets
                    // the series length.
                    AppendSeriesData(document, _metrics[0][0], seriesType);

                    foreach (MetricSetting setting in _metricSettings[_metrics[0].Name])
                    {
                        if (_metrics[0].Contains(setting.Name))
                        {
                            // The same Order used as gid in GenerateSettings links this data graph
                            // to its settings graph.
                            AppendGraphData(document, setting.Order, _metrics[0][setting.Name]);
                        }
                    }
                }
            }
            
            return document;
        }

        /// <summary>
        /// Every graph gets round bullets of size 4; only axis, title, colour and balloon text come
        /// from settings.
        /// </summary>
        private void AppendGraphs(int id, string axis, string title, string color, string balloon_text, XmlDocument document)
        {
            XmlElement graph = document.CreateElement("graph");
            XmlAttribute graphId = document.CreateAttribute("gid");
            graphId.Value = id.ToString();
            graph.Attributes.Append(graphId);
            XmlElement axisElement = document.CreateElement("axis");
            axisElement.InnerText = axis;
            graph.AppendChild(axisElement);
            XmlElement titleElement = document.CreateElement("title");
            titleElement.InnerText = title;
            graph.AppendChild(titleElement);
            XmlElement colorElement = document.CreateElement("color");
            colorElement.InnerText = color;
            graph.AppendChild(colorElement);
            XmlElement balloonTextElement = document.CreateElement("balloon_text");
            balloonTextElement.InnerText = balloon_text;
            graph.AppendChild(balloonTextElement);
            XmlElement bulletElement = document.CreateElement("bullet");
            bulletElement.InnerText = "round";
            graph.AppendChild(bulletElement);
            XmlElement bulletSizeElement = document.CreateElement("bullet_size");
            bulletSizeElement.InnerText = "4";
            graph.AppendChild(bulletSizeElement);
            XmlNode graphsNode = document.SelectSingleNode("/settings/graphs");
            graphsNode.AppendChild(graph);
        }

        /// <summary>
        /// Produces &lt;chart&gt;&lt;series/&gt;&lt;graphs/&gt;&lt;/chart&gt;, the nodes that
        /// AppendSeriesData and AppendGraphData look up by path.
        /// </summary>
        private XmlDocument CreateSkeletonData()
        {
            XmlDocument document = new XmlDocument();
            XmlElement chart = document.CreateElement("chart");
            XmlElement series = document.CreateElement("series");
            chart.AppendChild(series);
            XmlElement graphs = document.CreateElement("graphs");
            chart.AppendChild(graphs);
            document.AppendChild(chart);
            return document;
        }


        private void AppendSeriesData(XmlDocument document, Metric metric, SeriesType type)
        {
            XmlNode seriesNode = document.SelectSingleNode("/chart/series");
            if (seriesNode != null)
            {
                for (int index = 0; index < metric.Count; index++)
                {
                    XmlElement value = document.CreateElement("value");
                    XmlAttribute xid = document.CreateAttribute("xid");
                    xid.Value = index.ToString();
                    value.Attributes.Append(xid);
                    // The date is the default label; SeriesType values other than Date and Title
                    // keep it.
                    value.InnerText = metric[index].Date.ToString();
                    switch (type)
                    {
                        case SeriesType.Date:
                            value.InnerText = metric[index].Date.ToString();
                            break;
                        case SeriesType.Title:
                            value.InnerText = metric[index].BuildTitle;
                            break;
                    }                    
                    seriesNode.AppendChild(value);
                }
            }
        }

        /// <summary>
        /// Each value's xid is its index, matching the series label with the same xid; a sub-metric
        /// with fewer points than the series leaves later labels without a value.
        /// </summary>
        private void AppendGraphData(XmlDocument document, int graphId,  Metric metrics)
        {
            XmlNode graphsNode = document.SelectSingleNode("/chart/graphs");
            XmlElement graph = document.CreateElement("graph");
            XmlAttribute id = document.CreateAttribute("gid");
            id.Value = graphId.ToString();
            graph.Attributes.Append(id);
            for (int index = 0; index < metrics.Count; index++)
            {
                XmlElement value = document.CreateElement("value");
                XmlAttribute xid = document.CreateAttribute("xid");
                xid.Value = index.ToString();
                value.Attributes.Append(xid);
                value.InnerText = metrics[index].Data;
                graph.AppendChild(value);
            }
            graphsNode.AppendChild(graph);
        }
    }

    /// <summary>
    /// One chart line's settings as read from the metric settings file: name and order as XML
    /// attributes, axis, title, color and balloon_text as child elements.
    /// </summary>
    [Serializable]
    [XmlRoot("metric")]
    public class MetricSetting
    {
        private string _name;
        private int _order;

        // Axis Element
        private string _axis;
        private string _title;
        private string _color;

        // Graph Element
        private string _balloonText;

        public MetricSetting()
        {
        }
        
        [XmlAttribute("name")]
        public string Name
        {
            get { return _name; }
            set { _name = value; }
        }

        /// <summary>
        /// Used as the gid in both the settings and data documents, so it must differ between
        /// entries of one list to keep graphs apart.
        /// </summary>
        [XmlAttribute("order")]
        public int Order
        {
            get { return _order; }
            set { _order = value; }
        }
                
        [XmlElement("axis")]
        public string Axis
        {
            get { return _axis; }
            set { _axis = value; }
        }

        [XmlElement("title")]
        public string Title
        {
            get { return _title; }
            set { _title = value; }
        }

        [XmlElement("color")]
        public string Color
        {
            get { return _color; }
            set { _color = value; }
        }

        [XmlElement("balloon_text")]
        public string BalloonText
        {
            get { return _balloonText; }
            set { _balloonText = value; }
        }
    }    
}
