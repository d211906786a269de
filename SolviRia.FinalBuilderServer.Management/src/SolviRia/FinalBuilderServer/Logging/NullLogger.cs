/*
 * Implements ILogger with methods that return at once, so code handed this logger writes nothing
 * anywhere and never formats the arguments it is given.
 */
namespace SolviRia.FinalBuilderServer.Logging
{
    /// <summary>Drops every message.</summary>
    public class NullLogger : ILogger
    {
        public void Debug(string source, string format, params object[] args)
        {
        }

        public void Information(string source, string format, params object[] args)
        {
        }

        public void Warning(string source, string format, params object[] args)
        {
        }

        public void Error(string source, string format, params object[] args)
        {
        }
    }
}
