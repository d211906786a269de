/*
 * Carries LogRequest text to the logging service through an IInterProcessConnection and reads
 * replies back as raw bytes for LogReply to decode. Connect must run before any send. Disconnect
 * closes, disposes and drops the inner connection, and Reset chains Disconnect and Connect to get
 * a fresh one. A failed write is retried once on a new connection.
 */
using System;
using SolviRia.FinalBuilderServer.Log.NamedPipes;
using SolviRia.FinalBuilderServer.ServerAPI;

namespace SolviRia.FinalBuilderServer.Log.Connection.Pipe
{
    class PipeConnection : ILogConnection
    {
        private IInterProcessConnection _connection;

        public bool IsConnected
        {
            // Reports only whether a connection object is held, not whether the other end still
            // answers.
            get { return _connection != null; }
        }

        public void Connect()
        {
            try
            {
                _connection = new ClientPipeConnection(ServerConstants.LogPipeName, ".");
                _connection.Connect();
            }
            catch (Exception e)
            {
                throw new LogConnectionException("Failed to establish the connection to the log server. Please verify that the FinalBuilder Server Logging Service is running.", e);
            }
        }

        public void Disconnect()
        {
            if (_connection != null)
            {
                _connection.Close();
                _connection.Dispose();
                _connection = null;
            }
        }

        public void Reset()
        {
            Disconnect();
            Connect();
        }

        public LogReply<T> SendRequest<T>(LogRequest request)
        {
            Write(request.ToString());

            // The read is not retried; a failure here goes straight to the caller.
            byte[] reply = _connection.ReadBytes();

            return new LogReply<T>(reply);
        }

        public void SendRequest(LogRequest request)
        {
            Write(request.ToString());
        }

        private void Write(string value)
        {
            // We want to prevent an endless cycle of trying to fix the problem.
            bool fixingProblem = false; 
            try
            {
                _connection.Write(value);
            }
            catch
            {
                // On the first write failure the connection is rebuilt through Reset and the same
                // text is written again; if that second write throws, the exception leaves this
                // method.
                if (!fixingProblem)
                {
                    Reset();
                    _connection.Write(value);
                }
            }
        }


        #region IDisposable Members

        public void Dispose()
        {
            Disconnect();
        }

        #endregion
    }
}
