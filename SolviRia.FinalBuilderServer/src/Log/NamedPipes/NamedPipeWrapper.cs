/*
 * Connects client pipe streams and exchanges messages over them. A write sends header and payload
 * as one buffer with one flush. A read takes the header, checks the length against the caller's
 * limit, then loops until the payload is complete. Each read and write throws NamedPipeIOException
 * when the stream is missing or not connected, and also when the server closes the pipe
 * mid-message.
 */
using System;
using System.IO;
using System.IO.Pipes;
using System.Text;

namespace SolviRia.FinalBuilderServer.Log.NamedPipes
{
    /// <summary>
    /// Client side of a named pipe. Every message, either way, is framed as a 4-byte little-endian
    /// length followed by that many bytes; text is UTF-8.
    /// </summary>
    internal static class NamedPipeWrapper
    {
        /// <summary>
        /// How long to wait for the server to accept the connection, in milliseconds.
        /// </summary>
        private const int ConnectTimeout = 5000;

        /// <summary>
        /// Error code for a pipe that does not exist (ERROR_FILE_NOT_FOUND), which marks the server unavailable.
        /// </summary>
        private const uint PipeNotFound = 2;

        public static NamedPipeClientStream ConnectToPipe(string pipeName, string serverName)
        {
            NamedPipeClientStream handle;
            // Failure to connect within the timeout becomes a NamedPipeIOException carrying the
            // not-found code.
            if (!TryConnectToPipe(pipeName, serverName, out handle))
                throw new NamedPipeIOException(String.Format("Could not connect to the pipe '{0}' on '{1}'.", pipeName, serverName), PipeNotFound);
            return handle;
        }

        public static bool TryConnectToPipe(string pipeName, string serverName, out NamedPipeClientStream handle)
        {
            handle = new NamedPipeClientStream(serverName, pipeName, PipeDirection.InOut);
            try
            {
                handle.Connect(ConnectTimeout);
                return true;
            }
            catch (Exception e)
            {
                // Only timeouts and IO errors count as an unavailable server; any other exception
                // propagates. On those two, the stream is disposed and handle is set to null
                // before returning false.
                if (!(e is TimeoutException || e is IOException))
                    throw;
                handle.Dispose();
                handle = null;
                return false;
            }
        }

        public static void Close(NamedPipeClientStream handle)
        {
            if (handle != null)
                handle.Dispose();
        }

        public static void Write(NamedPipeClientStream handle, string text)
        {
            WriteBytes(handle, Encoding.UTF8.GetBytes(text));
        }

        public static void WriteBytes(NamedPipeClientStream handle, byte[] bytes)
        {
            CheckConnected(handle);
            var message = new byte[4 + bytes.Length];
            // Little-endian length: a 300-byte payload (0x12C) gives the header 2C 01 00 00.
            message[0] = (byte)bytes.Length;
            message[1] = (byte)(bytes.Length >> 8);
            message[2] = (byte)(bytes.Length >> 16);
            message[3] = (byte)(bytes.Length >> 24);
            Buffer.BlockCopy(bytes, 0, message, 4, bytes.Length);
            handle.Write(message, 0, message.Length);
            handle.Flush();
        }

        public static string Read(NamedPipeClientStream handle, int maxBytes)
        {
            return Encoding.UTF8.GetString(ReadBytes(handle, maxBytes));
        }

        public static byte[] ReadBytes(NamedPipeClientStream handle, int maxBytes)
        {
            CheckConnected(handle);
            byte[] header = ReadExactly(handle, 4);
            // A header whose top byte is 0x80 or more yields a negative int. The next check
            // rejects it, along with anything over maxBytes, before any payload buffer is
            // allocated.
            int length = header[0] | (header[1] << 8) | (header[2] << 16) | (header[3] << 24);
            if (length < 0 || length > maxBytes)
                throw new NamedPipeIOException(String.Format("The pipe message of {0} bytes exceeds the limit of {1} bytes.", length, maxBytes));
            return ReadExactly(handle, length);
        }

        private static byte[] ReadExactly(NamedPipeClientStream handle, int count)
        {
            var buffer = new byte[count];
            int read = 0;
            while (read < count)
            {
                // A pipe read may return fewer bytes than asked, so the loop continues from the
                // offset reached; a return of 0 means the server closed the pipe.
                int n = handle.Read(buffer, read, count - read);
                if (n == 0)
                    throw new NamedPipeIOException("The pipe was closed by the server.");
                read += n;
            }
            return buffer;
        }

        private static void CheckConnected(NamedPipeClientStream handle)
        {
            if (handle == null || !handle.IsConnected)
                throw new NamedPipeIOException("The pipe is not connected.");
        }
    }
}
