using System;
using System.IO;
using SolviRia.FinalBuilderServer.ServerAPI;

namespace SolviRia.FinalBuilderServer.Log
{
    /// <summary>
    /// Provides a maangement of the site's log files.
    /// </summary>
    class LogManager : IDisposable
    {
        private readonly ObjectPool<LogSession> _sessionPool;

        public LogManager()
        {
            this._sessionPool = new ObjectPool<LogSession>(6); // 6 is chosen based upon 1 for trigger builds, one for manual builds, one for items in the queue and a couple of spares.

            // Created up front so the log sessions can open files in it.
            if (!Directory.Exists(ServerConstants.LogDirectory))
                Directory.CreateDirectory(ServerConstants.LogDirectory);
        }

        /// <summary>
        /// Each call returns a new wrapper, while the sessions behind it come from the shared pool.
        /// </summary>
        public LogSessionWrapper GetSession(string logFile)
        {
            return new LogSessionWrapper(this._sessionPool, logFile);
        }

        #region IDisposable Members

        public void Dispose()
        {
            if (this._sessionPool != null)
                this._sessionPool.Dispose();
        }

        #endregion
    }
}
