/*
 * Turns request parameters into chart data for one project's build metrics. Write parses the
 * project, category, tick-based date range, failed-build flag and labelling choice. GenerateData
 * then fetches the metrics from the server and reads per-metric chart settings from an XML file.
 * It builds the category series once, from the first configured setting found in the metric, and
 * adds one graph per configured setting. Every graph's values are aligned to that series by build
 * id.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SolviRia.FinalBuilderServer.ServerAPI;
using SolviRia.FinalBuilderServer.Web.amChart.ObjectModel;
using SolviRia.FinalBuilderServer.Web.Classes.Metrics;
using System.Xml.Serialization;
using System.IO;
using System.Collections.Specialized;
using System.Web;

namespace SolviRia.FinalBuilderServer.Web.amChart.Data
{
    public class MetricsDataWriter : GraphDataWriterBase
    {
        /// <summary>
        /// Chooses the label shown for each category point, taken from one build's metric entry.
        /// </summary>
        private delegate string SeriesExtractionHandler(MetricData data);

        private const string MetricsSettingsPath = "~/amChart/MetricSettings.xml";
        /// <summary>
        /// ToShortDateString follows the current culture, so date labels vary with the culture of
        /// the request thread.
        /// </summary>
        private static SeriesExtractionHandler s_buildDateSeries = (data) => data.Date.ToShortDateString();
        private static SeriesExtractionHandler s_buildTitleSeries = (data) => data.BuildTitle;

        #region GraphDataWriterBase Implementation
        public override GraphData Write(NameValueCollection parameters)
        {
            string projectName = parameters["ProjectName"];
            string category = parameters["Category"];
            bool includeFailed;
            DateTime fromDate = DateTime.MinValue;
            DateTime toDate = DateTime.MaxValue;
            long fromParam;
            long toParam;
            // Both bounds must parse as tick counts, or the range stays open at both ends; a valid
            // From with a missing To is ignored.
            if (long.TryParse(parameters["From"], out fromParam) && long.TryParse(parameters["To"], out toParam))
            {
                fromDate = new DateTime(fromParam);
                toDate = new DateTime(toParam);
            }
            // A missing or unparseable value means failed builds are included.
            if (!bool.TryParse(parameters["IncludeFailed"], out includeFailed))
            {
                includeFailed = true;
            }


            SeriesExtractionHandler handler;
            // Only the exact, case-sensitive value "Title" labels points by build title; any other
            // value, or none, labels them by date.
            if (!string.IsNullOrEmpty(parameters["Series"]) && parameters["Series"].Equals("Title"))
            {
                handler = new SeriesExtractionHandler(s_buildTitleSeries);
            }
            else
            {
                handler = new SeriesExtractionHandler(s_buildDateSeries);
            }

            return GenerateData(projectName, category, includeFailed, handler, fromDate, toDate);
        }
        #endregion

        #region Helpers
        private GraphData GenerateData(string projectName, string category, bool includeFailed, SeriesExtractionHandler seriesExtraction, DateTime fromDate, DateTime toDate)
        {
            MetricCollection metrics = _server.GetMetricData(projectName, category, includeFailed, fromDate, toDate);
            MetricSettings settings = LoadMetricSettings();
            GraphData data = new GraphData();

            bool seriesAdded = false;
            // Only the first metric in the returned collection is charted, and only when the
            // settings file has an entry for its name; otherwise the result has no series and no
            // graphs.
            if (settings != null && settings.Contains(metrics[0].Name))
            {
                MetricSettingCollection metricSettings = settings[metrics[0].Name];
                if (metrics[0].Count > 0)
                {
                    foreach (MetricSetting metricSetting in metricSettings)
                    {
                        if (metrics[0].Contains(metricSetting.Name))
                        {
                            // The first setting present in the metric supplies the x-axis
                            // categories; later settings only add graphs that reuse those
                            // categories.
                            if (!seriesAdded)
                            {
                                AddSeries(data, metrics[0][metricSetting.Name], seriesExtraction);
                                seriesAdded = true;
                            }
                            AddGraph(data, metricSetting, metrics[0][metricSetting.Name]);
                        }
                    }
                }
                else
                {
                    // When the metric has no entries, a single blank category is added so the
                    // series is not empty.
                    data.Series.Add(new DataValue(0, " "));
                }
            }
            return data;
        }

        private void AddSeries(GraphData data, Metric metric, SeriesExtractionHandler extractionHandler)
        {
            for (int i = 0; i < metric.Count; i++)
            {
                // Each point's id is its position, so the first entry gets id 0; the build id is
                // kept so AddGraph can match values to positions.
                data.Series.Add(new DataValue(metric[i].BuildId, i, extractionHandler(metric[i])));
            }
        }

        private void AddGraph(GraphData data, MetricSetting setting, Metric metric)
        {
            Graph graph = new Graph();
            graph.Id = setting.Order;
            graph.Axis = setting.Axis;
            graph.Title = setting.Title;
            graph.Color = setting.Color;
            graph.BalloonText = setting.BalloonText;
            graph.BulletColor = setting.Color;
            graph.BulletSize = 4;
            graph.BulletStyle = "round";

            Dictionary<string, string> datalist = new Dictionary<string, string>();
            foreach (MetricData d in metric)
            {
                // Dictionary.Add throws if one metric contains the same build id twice.
                datalist.Add(d.BuildId, d.Data);
            }

            // Builds that are absent from this metric get a blank value, so every graph has one
            // value per category. For example, series builds A, B and C with data only for A and C
            // give values at ids 0 and 2 and a blank at id 1.
            foreach (DataValue category in data.Series)
            {
                if (!datalist.ContainsKey(category.BuildID))
                {
                    graph.Values.Add(new DataValue(category.Id, " "));
                }
                else
                {
                    graph.Values.Add(new DataValue(category.Id, datalist[category.BuildID]));
                }
            }
            data.Graphs.Add(graph);
        }

        private MetricSettings LoadMetricSettings()
        {
            // The settings are read from disk on every call; a missing file yields null, which
            // GenerateData treats as no configured metrics.
            string path = HttpContext.Current.Server.MapPath(MetricsSettingsPath);
            if (File.Exists(path))
            {
                XmlSerializer serializer = new XmlSerializer(typeof(MetricSettings));
                using (FileStream stream = new FileStream(path, FileMode.Open, FileAccess.Read))
                {
                    return serializer.Deserialize(stream) as MetricSettings;
                }
            }
            else
            {
                return null;
            }
        }
        #endregion
    }
}
