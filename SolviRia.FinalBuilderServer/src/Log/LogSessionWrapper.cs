/*
 * Borrows a LogSession from the pool for a given log file and hands it back on Dispose, so a using
 * block gives scoped access to an initialised session. Construction failures from the pool's
 * Activator call arrive as TargetInvocationException and are rewrapped as LogConnectionException.
 * A second Dispose does nothing because the pool reference has been cleared.
 */
using System;
using System.Reflection;

using SolviRia.FinalBuilderServer.Log.Connection;

namespace SolviRia.FinalBuilderServer.Log
{
    class LogSessionWrapper : IDisposable
    {
        public LogSession Session { get; set; }

        private ObjectPool<LogSession> _pool;

        public LogSessionWrapper(ObjectPool<LogSession> pool, string logFile)
        {
            _pool = pool;
            try
            {
                Session = _pool.GetNext(logFile);
            }
            catch (TargetInvocationException e)
            {
                throw new LogConnectionException("Couldn't establish a new connection with the logging service.", e);
            }
        }

        #region IDisposable

        public void Dispose()
        {
            if (_pool != null)
            {
                _pool.Return(Session);
            }
            Session = null;
            _pool = null;
        }

        #endregion
    }
}
