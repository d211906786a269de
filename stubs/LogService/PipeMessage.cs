// Message framing of the logging service's named pipes (stand-in, shared by the log service and
// FBCMD stand-ins): a 4-byte little-endian length, then that many UTF-8 bytes, as the server's
// NamedPipeWrapper frames them.
using System;
using System.IO;
using System.Text;

namespace LogService
{
    static class PipeMessage
    {
        /// <summary>Returns null when the other side has closed the pipe.</summary>
        public static string Read(Stream pipe)
        {
            byte[] header = ReadExactly(pipe, 4);
            return header == null ? null : Encoding.UTF8.GetString(ReadExactly(pipe, BitConverter.ToInt32(header, 0)) ?? new byte[0]);
        }

        public static void Write(Stream pipe, string text)
        {
            byte[] bytes = Encoding.UTF8.GetBytes(text);
            pipe.Write(BitConverter.GetBytes(bytes.Length), 0, 4);
            pipe.Write(bytes, 0, bytes.Length);
            pipe.Flush();
        }

        private static byte[] ReadExactly(Stream pipe, int count)
        {
            var buffer = new byte[count];
            for (int read = 0, n; read < count; read += n)
                if ((n = pipe.Read(buffer, read, count - read)) == 0)
                    return null;
            return buffer;
        }
    }
}
