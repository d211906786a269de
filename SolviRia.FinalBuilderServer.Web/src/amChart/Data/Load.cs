/*
 * Answers graph-data requests with XML: after the base authentication and permission checks, it
 * picks a writer by the Name query value and writes that writer's graph.
 */
using System.Web;
using System.Web.SessionState;
using SolviRia.FinalBuilderServer.Web.Classes;

namespace SolviRia.FinalBuilderServer.Web.amChart.Data
{
    /// <summary>
    /// handler that handles ajax and flash requests for graph data
    /// </summary>
    public class Load : SolviRia.FinalBuilderServer.Web.Classes.CommonHttpHandler
    {
        public override void ProcessRequest(HttpContext context)
		{
            base.ProcessRequest(context);

			context.Response.ContentType = "text/xml";

            string graphName = context.Request.QueryString["Name"];

            if (!string.IsNullOrEmpty(graphName))
            {
                GraphDataWriterBase writer = GraphDataWriterBase.Create(graphName, BuildServer);
                if (writer != null)
                {
                    // The whole query string, Name included, goes to the writer as its parameters.
                    ObjectModel.GraphData graph = writer.Write(context.Request.QueryString);
                    context.Response.Write(graph.WriteXml());
                    context.Response.Flush();
                }
            }
            // Reached whether or not a writer was found, so a missing or unknown name yields an
            // empty text/xml response.
            context.Response.End();
            
		}

        public override bool IsReusable
		{
			get
			{
				return false;
			}
		}
    }
}
