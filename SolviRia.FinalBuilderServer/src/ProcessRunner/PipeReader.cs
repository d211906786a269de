using System;
using System.IO;
using System.Text;
using System.Threading;

namespace SolviRia.FinalBuilderServer.ProcessRunner
{
    /// <summary>
    /// Collects the text a child process writes to a <see cref="Pipe"/> on a background thread.
    /// </summary>
    internal class PipeReader : Pipe
    {
        private readonly StringBuilder _output = new StringBuilder();
        private Thread _thread;

        /// <summary>
        /// Opens the pipe for reading; the child gets <see cref="Pipe.WriteHandle"/>.
        /// </summary>
        public PipeReader() : base(true) { }

        /// <summary>
        /// Closes this process's copy of the write end, so the pipe ends when the child exits, and
        /// reads until then.
        /// </summary>
        public void StartReading()
        {
            if (disposed)
                throw new ObjectDisposedException(GetType().Name);

            _hWrite.Dispose();
            _thread = new Thread(ReadAll);
            _thread.IsBackground = true;
            _thread.Start();
        }

        private void ReadAll()
        {
            try
            {
                // Decoded with the ANSI code page, as PipeWriter encodes.
                using (var reader = new StreamReader(new FileStream(_hRead, FileAccess.Read, 4096, false), Encoding.Default))
                {
                    var buffer = new char[4096];
                    int count;
                    while ((count = reader.Read(buffer, 0, buffer.Length)) > 0)
                    {
                        lock (_output)
                            _output.Append(buffer, 0, count);
                    }
                }
            }
            catch (IOException) { }
            catch (ObjectDisposedException) { }
        }

        /// <summary>
        /// The text read, waiting for the end of the pipe when reading has started.
        /// </summary>
        public string Output
        {
            get
            {
                if (_thread != null)
                    _thread.Join();
                lock (_output)
                    return _output.ToString();
            }
        }
    }
}
