/*
 * Disposable process wrapper. It has settable start details (directory, executable, arguments,
 * output redirection), the read-only user name, exit code, running flag and captured output, and
 * calls to start, wait with a uint timeout, and terminate.
 */
using System;

namespace SolviRia.FinalBuilderServer.ProcessRunner
{
    interface IProcess : IDisposable
    {
        #region Properties

        string WorkingDirectory { get; set; }

        string ExecutableFile { get; set; }

        string Arguments { get; set; }

        bool RedirectStdOut { get; set; }

        string Username { get; }

        int ExitCode { get; }

        bool IsRunning { get; }

        string StandardOutput { get; }

        #endregion

        #region Methods

        void TerminateProcess();

        void Start();

        bool WaitForExit(uint timeout);

        #endregion
    }
}
