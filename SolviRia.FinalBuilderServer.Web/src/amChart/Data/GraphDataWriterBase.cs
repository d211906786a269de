/*
 * Maps a graph name to a writer type and builds a fresh writer bound to the given build server
 * proxy; each writer turns request parameters into GraphData.
 */
using System.Collections.Generic;
using System.Collections.Specialized;
using SolviRia.FinalBuilderServer.Web.amChart.ObjectModel;
using SolviRia.FinalBuilderServer.Remoting;

namespace SolviRia.FinalBuilderServer.Web.amChart.Data
{

    public abstract class GraphDataWriterBase
    {
        protected IFBServerManager _server;

        #region Constructor and Factory

        private static Dictionary<string, System.Type> _writers;

        static GraphDataWriterBase()
        {
            _writers = new Dictionary<string, System.Type>();
            _writers.Add("Statistics", typeof(StatisticsDataWriter));
            _writers.Add("Metrics", typeof(MetricsDataWriter));
        }

        protected GraphDataWriterBase() 
        {
        }

        public static GraphDataWriterBase Create(string name,IFBServerManager server)
        {
            // Lookup uses the dictionary's default case-sensitive comparer, so Statistics matches
            // but statistics yields null, as does a registered type that is not a
            // GraphDataWriterBase.
            if (_writers.ContainsKey(name))
            {
                GraphDataWriterBase result = System.Activator.CreateInstance(_writers[name]) as GraphDataWriterBase;
                if (result != null)
                {
                    // Set after construction because the instance is created through its
                    // parameterless constructor.
                    result._server = server;
                    return result;
                }
            }
            return null;
        }

        public abstract GraphData Write(NameValueCollection parameters);

        #endregion
    }
}
