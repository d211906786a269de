using System;
using System.Collections.Generic;

namespace SolviRia.FinalBuilderServer.ServerAPI
{
    /// <summary>
    /// The names of the metric categories a project's builds have recorded.
    /// </summary>
    [Serializable]
    public class MetricCategories : List<string>
    {
    }
}
