/*
 * Runs Python script text on an IronPython engine and turns what the script writes to standard
 * output and standard error into Output events. The constructor creates the engine, can add an
 * install directory and its Lib folder to the module search paths, and points the runtime's output
 * and error streams at two PythonOutputStream buffers. Those buffers gather written text and raise
 * Received on Flush, which the engine forwards as Information or Error output. Execute compiles
 * the script and runs it in a new scope that holds a Context variable. Dispose hands output back
 * to the console, unhooks and disposes both buffers, and shuts the runtime down.
 */
using IronPython.Hosting;
using Microsoft.Scripting;
using Microsoft.Scripting.Hosting;
using System;
using System.IO;
using SE=IronPython.Compiler;
using System.Text;
using S=Microsoft.Scripting;

namespace SolviRia.FinalBuilderServer.Scripting {
    /// <summary>
    /// Provides functionality to execute (compiled) Python scripts.
    /// </summary>
    [ScriptEngineLanguage(ScriptLanguage.Python)]
    public class PythonScriptEngine : IScriptEngine, IDisposable {
        /// <summary>
        /// Set to null by Dispose, which is how Dispose knows the engine has already been released.
        /// </summary>
        private ScriptEngine _engine;
        /// <summary>
        /// Holds the compiled form of _script; Execute keeps the two in step, so both are replaced
        /// together whenever the script text changes.
        /// </summary>
        private CompiledCode _source;
        private string _script;
        private PythonOutputStream _stdOut;
        private PythonOutputStream _stdErr;

        /// <summary>
        /// Occurs when the script outputs something.
        /// </summary>
        public event EventHandler<ScriptOutputEventArgs> Output;


        private class ReceiveEventArgs : EventArgs {
            public ReceiveEventArgs(string value) {
                Value = value;
            }

            public string Value {
                get;
                private set;
            }
        }
        
        /// <summary>
        /// Write-only stream: Write only adds to the buffer, and nothing reaches Received
        /// subscribers until Flush is called.
        /// </summary>
        private class PythonOutputStream : Stream {
            private readonly StringBuilder _buffer;

            public PythonOutputStream() {
                _buffer = new StringBuilder();
            }

            public event EventHandler<ReceiveEventArgs> Received;

            public override bool CanRead {
                get { return false; }
            }

            public override bool CanSeek {
                get { return false; }
            }

            public override bool CanWrite {
                get { return true; }
            }

            public override void Flush() {
                if (_buffer.Length > 0) {
                    // Trim removes the line break printed after the text, so a buffer holding
                    // "done\r\n" is raised as "done"; a buffer of only whitespace raises nothing.
                    var line = _buffer.ToString().Trim();
                    if (!string.IsNullOrEmpty(line)) {
                        OnReceived(line);
                    }
                    // The buffer is cleared even when nothing was raised, so whitespace left over
                    // from one flush never appears in the next.
                    _buffer.Length = 0;
                }
            }

            public override long Length {
                get { return _buffer.Length; }
            }

            public override long Position {
                // Reports the number of buffered characters, the same value as Length, not a byte
                // count.
                get { return _buffer.Length; }
                set { throw new NotSupportedException(); }
            }

            public override int Read(byte[] buffer, int offset, int count) {
                throw new NotSupportedException();
            }

            public override long Seek(long offset, SeekOrigin origin) {
                throw new NotSupportedException();
            }

            public override void SetLength(long value) {
                // Truncates the buffered text; the value is cast to int because StringBuilder
                // lengths are ints.
                _buffer.Length = (int) value;
            }

            public override void Write(byte[] buffer, int offset, int count) {
                // Bytes are decoded with Encoding.Default, the same encoding the constructor hands
                // to the runtime for both streams.
                _buffer.Append(Encoding.Default.GetString(buffer, offset, count));
            }

            protected void OnReceived(string value) {
                if (Received != null) {
                    Received(this, new ReceiveEventArgs(value));
                }
            }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="PythonScriptEngine" /> class.
        /// </summary>
        /// <param name="installDir">The install dir of the python scripting engine.</param>
        public PythonScriptEngine(string installDir) {
            _engine = Python.CreateEngine();

            // With a null or empty installDir the engine keeps its default search paths; otherwise
            // the two folders are added after the existing entries.
            if (!string.IsNullOrEmpty(installDir)) {
                var paths = _engine.GetSearchPaths();
                paths.Add(installDir);
                paths.Add(Path.Combine(installDir, @"Lib"));
                _engine.SetSearchPaths(paths);
            }

            _stdErr = new PythonOutputStream();
            _stdErr.Received += _stdErr_Received;

            _stdOut = new PythonOutputStream();
            _stdOut.Received += _stdOut_Received;

            // Redirecting both streams here sends every print and error message through the
            // buffers and on to Output.
            _engine.Runtime.IO.SetErrorOutput(_stdErr, Encoding.Default);
            _engine.Runtime.IO.SetOutput(_stdOut, Encoding.Default);
        }

        void _stdOut_Received(object sender, ReceiveEventArgs e) {
            OnOutput(ScriptOutputType.Information, e.Value);
        }

        void _stdErr_Received(object sender, ReceiveEventArgs e) {
            OnOutput(ScriptOutputType.Error, e.Value);
        }


        /// <summary>
        /// Indicates if the specified script engine is installed.
        /// </summary>
        /// <returns><c>True</c> if the script engine is available, otherwise <c>False</c>.</returns>
        public bool IsAvailable() {
            return true;
        }

        /// <summary>
        /// Executes the specified script; the script is compiled for speed
        /// of execution complexity dependent upon the size of the script.
        /// </summary>
        /// <param name="context">The execution context.</param>
        /// <param name="script">The script.</param>
        public void Execute(IScriptExecutionContext context, string script) {
            // The script is compiled once and the compiled code is reused while the same script
            // text is passed again.
            if (_source == null || _script != script)
            {
                // create the source from the script to be executed
                var options = (SE.PythonCompilerOptions) _engine.GetCompilerOptions();
                options.Optimized = false;
                var source = _engine.CreateScriptSourceFromString(script, SourceCodeKind.AutoDetect);
                _source = source.Compile(options);
                _script = script;
            }
            
            // A new scope per call keeps variables set by one run from being seen by the next,
            // even when the compiled code is reused.
            var scope = _engine.CreateScope();
            scope.SetVariable("Context", context);
            _source.Execute(scope);
        }


        protected void OnOutput(ScriptOutputType type, string value) {
            if (Output != null) {
                Output(this, new ScriptOutputEventArgs(type, value));
            }
        }
        #region IDisposable Members

        public void Dispose() {
            if (_engine != null) {
                // Output goes back to the console before the buffers are disposed, so the runtime
                // no longer writes into the streams being released.
                _engine.Runtime.IO.RedirectToConsole();
                if (_stdErr != null) {
                    _stdErr.Received -= _stdErr_Received;
                    _stdErr.Dispose();
                    _stdErr = null;
                }
                if (_stdOut != null) {
                    _stdOut.Received -= _stdOut_Received;
                    _stdOut.Dispose();
                    _stdOut = null;
                }
                
                _engine.Runtime.Shutdown();
                _engine = null;
            }
        }

        #endregion
    }
}
