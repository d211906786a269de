/*
 * Contract for a connection to the logging service: connect, disconnect or reconnect, and send
 * requests either without a reply or awaiting a typed reply.
 */
using System;

namespace SolviRia.FinalBuilderServer.Log.Connection
{
    interface ILogConnection : IDisposable
    {
        #region Properties

        bool IsConnected { get; }

        #endregion

        #region Methods

        void Connect();

        void Disconnect();

        void Reset();

        LogReply<T> SendRequest<T>(LogRequest request);

        void SendRequest(LogRequest request);

        #endregion
    }
}
