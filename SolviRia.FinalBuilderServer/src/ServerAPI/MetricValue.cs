using System;

namespace SolviRia.FinalBuilderServer.ServerAPI
{
    /// <summary>
    /// A named metric value of one build.
    /// </summary>
    [Serializable]
    public class MetricValue
    {
        public string Name { get; set; }

        public string Value { get; set; }
    }
}
