using System;

namespace SolviRia.FinalBuilderServer.Log.Connection
{
    /// <summary>
    /// Transport for log requests; the typed SendRequest waits for a reply, the other only writes.
    /// </summary>
    interface ILogConnection : IDisposable
    {
        bool IsConnected { get; }

        void Connect();

        void Disconnect();

        void Reset();

        LogReply<T> SendRequest<T>(LogRequest request);

        void SendRequest(LogRequest request);
    }
}
