using System;
using System.Diagnostics;

namespace SolviRia.FinalBuilderServer.ProcessRunner
{
	/// <summary>
	/// A wrapper around a .NET <see cref="Process"/>object. This wrapper implements <see cref="IDisposable"/> so
	/// that users can used the class with 'using' clauses.
	/// </summary>
	internal sealed class ManagedProcess : IProcess
	{
		/// <summary>
		/// The instance of the system <see cref="Process"/> that will be executed.
		/// </summary>
		private Process _process;

		/// <summary>
		/// Initializes a new instance of the <see cref="ManagedProcess"/> class.
		/// </summary>
		public ManagedProcess()
		{
			_process = new Process();
			// Redirecting standard output requires UseShellExecute to be false.
			_process.StartInfo.UseShellExecute = false;
		}

		#region IMinimalProcess Members

		public string Username
		{
			// No credentials are set on StartInfo, so this reports the account of the current
			// process.
			get { return Environment.UserName; }
		}

		public int ExitCode
		{
			// Process.ExitCode throws InvalidOperationException until the process has exited.
			get { return _process.ExitCode; }
		}

		public bool IsRunning
		{
			get { return !_process.HasExited; }
		}

		/// <summary>
		/// ReadToEnd blocks until the child closes its output, and needs RedirectStdOut set before
		/// Start. Output read once is consumed.
		/// </summary>
		public string StandardOutput
		{
			// This returns the whole content of the standard output of the process.
			get { return _process.StandardOutput.ReadToEnd(); }
		}

		public void TerminateProcess()
		{
			_process.Kill();
		}

		public void Start()
		{
			_process.Start();
		}

		public bool WaitForExit(uint timeout)
		{
			// The result is inverted: true means the timeout passed with the process still
			// running. uint.MaxValue casts to -1, which WaitForExit treats as an infinite wait.
			return !_process.WaitForExit((int)timeout);
		}

		public void Dispose()
		{
			if (_process != null)
			{
				_process.Dispose();
				// The field is cleared, so a second Dispose does nothing.
				_process = null;
			}
		}

		#endregion

		#region IProcess Members

		public string WorkingDirectory
		{
			get
			{
				return _process.StartInfo.WorkingDirectory;
			}
			set
			{
				_process.StartInfo.WorkingDirectory = value;
			}
		}

		public string ExecutableFile
		{
			get
			{
				return _process.StartInfo.FileName;
			}
			set
			{
				_process.StartInfo.FileName = value;
			}
		}

		public string Arguments
		{
			get
			{
				return _process.StartInfo.Arguments;
			}
			set
			{
				_process.StartInfo.Arguments = value;
			}
		}

		public bool RedirectStdOut
		{
			get
			{
				return _process.StartInfo.RedirectStandardOutput;
			}
			set
			{
				_process.StartInfo.RedirectStandardOutput = value;
			}
		}

		#endregion
	}
}
