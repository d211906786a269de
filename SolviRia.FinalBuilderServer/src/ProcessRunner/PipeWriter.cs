using System;
using System.IO;
using System.Text;

namespace SolviRia.FinalBuilderServer.ProcessRunner
{
    /// <summary>
    /// A utility class for writing text to a <see cref="Pipe"/>.
    /// </summary>
    internal class PipeWriter : Pipe
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="T:PipeWriter"/> class. The pipes will be opened for writing
        /// rather than reading.
        /// </summary>
        public PipeWriter() : base(false) { }

        /// <summary>
        /// Writes the text from the supplied string.
        /// </summary>
        /// <param name="value">The value.</param>
        public void Write(String value)
        {
            if (disposed)
                throw new ObjectDisposedException(this.GetType().Name);

            // Disposing this FileStream also closes _hWrite. So each PipeWriter writes once, and
            // the reading side then sees end of input.
            using (FileStream fs = new FileStream(this._hWrite, FileAccess.Write, 4096, false))
            {
                // Encoding.Default is the system ANSI code page, so the reader must decode with
                // the same code page. The StreamWriter flush pushes text into the FileStream, and
                // the FileStream flush writes it to the pipe.
                using (StreamWriter sw = new StreamWriter(fs, Encoding.Default))
                {
                    sw.Write(value);
                    sw.Flush();
                    fs.Flush();
                }
            }
        }
    }
}
