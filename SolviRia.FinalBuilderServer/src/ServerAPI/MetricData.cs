using System;

namespace SolviRia.FinalBuilderServer.ServerAPI
{
    /// <summary>
    /// One build's value of a metric.
    /// </summary>
    [Serializable]
    public class MetricData
    {
        public string BuildId { get; set; }

        public string BuildTitle { get; set; }

        public DateTime Date { get; set; }

        public string Data { get; set; }
    }
}
