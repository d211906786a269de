/*
 * Client side of a named pipe connection. It stores the pipe name and server, and Connect,
 * TryConnect and Close pass them and the stored handle to NamedPipeWrapper, each first checking
 * that the object isn't disposed.
 */
using System;

namespace SolviRia.FinalBuilderServer.Log.NamedPipes
{
    /// <summary>
    /// Implements a pipe connection initiated by a client.
    /// </summary>
    internal sealed class ClientPipeConnection : APipeConnection
    {
        private readonly string Server = ".";

        public ClientPipeConnection(string name)
        {
            this.Name = name;
            this.Server = ".";
            maxReadBytes = Int32.MaxValue;
        }

        public ClientPipeConnection(string name, string server)
        {
            this.Name = name;
            this.Server = server;
            maxReadBytes = Int32.MaxValue;
        }

        ~ClientPipeConnection()
        {
            this.Dispose(false);
        }

        public override void Close()
        {
            CheckIfDisposed();
            NamedPipeWrapper.Close(this.Handle);
        }

        public override void Connect()
        {
            CheckIfDisposed();
            this.Handle = NamedPipeWrapper.ConnectToPipe(this.Name, this.Server);
        }

        public bool TryConnect()
        {
            CheckIfDisposed();
            // Handle is passed as an out argument, so it must be a field, and it is assigned by
            // NamedPipeWrapper whether or not the connection succeeds.
            return NamedPipeWrapper.TryConnectToPipe(this.Name, this.Server, out this.Handle);
        }
    }
}
