using System;
using System.IO.Pipes;

namespace SolviRia.FinalBuilderServer.Log.NamedPipes
{
    /// <summary>
    /// Base of a named-pipe connection: holds the pipe and passes reads and writes to
    /// <see cref="NamedPipeWrapper"/>. Subclasses decide how the pipe is opened and closed.
    /// </summary>
    internal abstract class APipeConnection : IInterProcessConnection
    {
        protected NamedPipeClientStream Handle;
        protected string Name;
        protected int maxReadBytes;
        protected bool disposed;

        public int NativeHandle
        {
            get
            {
                CheckIfDisposed();
                return Handle == null ? 0 : (int)Handle.SafePipeHandle.DangerousGetHandle().ToInt64();
            }
        }

        public abstract void Connect();

        public abstract void Close();

        public string Read()
        {
            CheckIfDisposed();
            return NamedPipeWrapper.Read(Handle, maxReadBytes);
        }

        public byte[] ReadBytes()
        {
            CheckIfDisposed();
            return NamedPipeWrapper.ReadBytes(Handle, maxReadBytes);
        }

        public void Write(string text)
        {
            CheckIfDisposed();
            NamedPipeWrapper.Write(Handle, text);
        }

        public void WriteBytes(byte[] bytes)
        {
            CheckIfDisposed();
            NamedPipeWrapper.WriteBytes(Handle, bytes);
        }

        public InterProcessConnectionState GetState()
        {
            CheckIfDisposed();
            if (Handle == null)
                return InterProcessConnectionState.NotSet;
            return Handle.IsConnected ? InterProcessConnectionState.ConnectedToServer : InterProcessConnectionState.Closed;
        }

        public void CheckIfDisposed()
        {
            if (disposed)
                throw new ObjectDisposedException(GetType().Name);
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Closes the pipe on an explicit Dispose; from the finalizer the pipe's own handle closes itself.
        /// </summary>
        protected void Dispose(bool disposing)
        {
            if (!disposed && disposing)
                NamedPipeWrapper.Close(Handle);
            disposed = true;
        }
    }
}
