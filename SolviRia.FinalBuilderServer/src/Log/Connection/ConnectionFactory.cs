/*
 * Hands out a new PipeConnection on every call, the only ILogConnection type it creates.
 */
using SolviRia.FinalBuilderServer.Log.Connection.Pipe;

namespace SolviRia.FinalBuilderServer.Log.Connection
{
    static class ConnectionFactory
    {
        internal static ILogConnection Create()
        {
            return new PipeConnection();
        }
    }
}
