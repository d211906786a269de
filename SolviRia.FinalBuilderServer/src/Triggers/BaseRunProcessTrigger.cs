using System;
using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;
using SolviRia.FinalBuilderServer.FileSystem;
using SolviRia.FinalBuilderServer.ProcessRunner;
using SolviRia.FinalBuilderServer.ServerAPI;
using SolviRia.FinalBuilderServer.Triggers.Output;

namespace SolviRia.FinalBuilderServer.Triggers
{
    /// <summary>
    /// Instances of classes derived from this class require
    /// the output of a process to be used to determine whether or 
    /// not the trigger has actually occurred.
    /// </summary>
    [Serializable]
    public abstract class BaseRunProcessTrigger : TriggerDef
    {
        /// <summary>
        /// The monitor persists between checks so that changes are collected from one run to the
        /// next. It is only rebuilt when the path or the recursion setting differs.
        /// </summary>
        private FileSystemMonitor filemon;
        private string processOutput;

        [NonSerialized]
        private DateTime _lastStartTime;

        [NonSerialized]
        private Win32Process _process;

        /// <summary>
        /// Specifies the host programm (e.g. MSBuild)
        /// </summary>
        /// <returns>Path to the host executable</returns>
        protected abstract string GetExecutable();

        /// <summary>
        /// Provides the command line arguments used by the Host executable
        /// </summary>
        /// <returns>Command Line Arguments suitable for passing to Win32Process</returns>
        protected abstract string GetArguments();

        public NetworkMapping[] NetworkConnections { get; set; }

        protected virtual string GetWorkingDir() { return string.Empty; }

        protected virtual uint GetTimeout() { return 0; }

        protected virtual bool GetCheckFileSystem() { return false; }

        protected virtual string GetFileSpec() { return string.Empty; }

        protected virtual bool GetRecurse() { return false; }

        protected virtual void AddExtraEnvironmentVariables(Dictionary<string, string> variables) { }

        protected override Output.ITriggerOutput TriggerTest()
        {
            // The start time is recorded before the process runs. TimeSinceLastStart measures from
            // it, and the version-control trigger stores it as the point up to which all-excluded
            // changes are ignored.
            this._lastStartTime = DateTime.Now;

            Output.ITriggerOutput triggeredOutput = null;

            // Create the FileSystemMonitor if required and there isn't one.
            if (GetCheckFileSystem())
            {
                var filePath = GetFileSpec();
                var recurse = GetRecurse();
                // A monitor is created on first use, and again whenever the file spec or the
                // recurse flag no longer match the existing one.
                if (filemon == null || filemon.Recursive != recurse || filemon.FilePath != filePath)
                {
                    if (String.IsNullOrEmpty(filePath))
                        throw new TriggerException("Path to check for file changes cannot be blank.");

                    if (filemon != null)
                    {
                        // The old monitor is disposed before it is replaced, so its watch does not
                        // stay alive next to the new one.
                        filemon.Dispose();
                    }

                    filemon = new FileSystemMonitor(filePath, recurse);
                }
            }

            // Output is cleared first so that a failed run never leaves the previous run's text
            // for the tests below.
            this.processOutput = string.Empty;
            int exit = RunChildProcess();

            // The tests short-circuit in order. Once the exit code fires, TestOutput is not called
            // and triggeredOutput stays null. Once either earlier test fires, TestFileSystem is
            // skipped and the monitor is not reset.
            var trigger = this.TestExitCode(exit, this.processOutput) ||
                          this.TestOutput(this.processOutput, out triggeredOutput) ||
                          this.TestFileSystem();

            if (trigger)
            {
                // The trigger is marked as fired before subclasses capture output into the result.
                this.setTriggered(DateTime.Now);
                this.CaptureOutput(this.processOutput, ref triggeredOutput);
            }

            // This never returns null. When no test supplied an output, an empty text output is
            // returned.
            return triggeredOutput ?? new TextTriggerOutput();
        }

        protected virtual void CaptureOutput(string processOutput, ref ITriggerOutput output) { }

        /// <summary>
        /// Creates a Win32Process instance that uses the Project <see cref="ProjectDef.ImpersonationUsername"/> property.
        /// </summary>
        /// <param name="filename">Fully qualified name of the file to execute.</param>
        /// <param name="workingDirectory">Working directory.</param>
        /// <param name="arguments">Command line arguments.</param>
        /// <exception cref="TriggerException">Thrown when no associated Project can be located for the trigger process</exception>
        protected Win32Process CreateProcess(string filename, string workingDirectory, string arguments)
        {
            var process = new Win32Process();
            process.ExecutableFile = filename;
            process.Arguments = arguments;
            // Both streams are redirected so their text can be read after the process exits.
            process.RedirectStdOut = true;
            process.RedirectStdErr = true;
            process.WorkingDirectory = workingDirectory;

            var project = GetProject();
            if (project == null)
                throw new TriggerException("Unable to retrieve parent project to determine user credentials for process.");

            // Credential precedence: the project's own user comes first. Otherwise the engine
            // default user is used, but only when one is set. Otherwise no user is assigned.
            if (String.IsNullOrEmpty(project.ImpersonationUsername))
            {
                // Use the defaults from the engine options, but only if a username is set
                if (!String.IsNullOrEmpty(ServerMain.Instance.Engine.Options.Project.ImpersonationUsername))
                {
                    process.Username = ServerMain.Instance.Engine.Options.Project.ImpersonationUsername;
                    // The engine stores the default password encrypted, and it is decrypted only
                    // here, for the process.
                    process.Password = Management.EncryptionHelper.DecryptSecureString(ServerMain.Instance.Engine.Options.Project.ImpersonationPassword);
                }
            }
            else
            {
                process.Username = project.ImpersonationUsername;
                process.Password = project.GetImpersonationPassword();
            }

            return process;
        }

        /// <summary>
        /// Gets the process to run to perform the trigger check.
        /// Derivations can add environment variables as required.
        /// </summary>
        internal Win32Process CreateTriggerProcess()
        {
            var process = CreateProcess(GetExecutable(), GetWorkingDir(), GetArguments());

            if (NetworkConnections != null)
                process.NetworkConnections.AddRange(NetworkConnections);

            // Subclasses add to the process's environment dictionary before it is started.
            this.AddExtraEnvironmentVariables(process.SetEnvironmentVariables);

            return process;
        }

        private int RunChildProcess()
        {
            // The process is kept in a field so that TerminateProcess and TimeSinceLastStart can
            // see it while it runs.
            this._process = this.CreateTriggerProcess();
            _process.BeforeProcessStart += OnBeforeTriggerProcessStart;
            _process.AfterProcessFinish += OnAfterTriggerProcessFinish;

            try
            {
                _process.Start();

                // A timeout of 0 means wait with no limit.
                uint timeoutMilliseconds = GetTimeout();
                if (timeoutMilliseconds == 0)
                    _process.WaitForExit();
                else
                {
                    bool timedOut = _process.WaitForExit(timeoutMilliseconds);
                    if (timedOut)
                        throw new TriggerException(string.Format("Trigger process execution timed out after {0} minutes.", TimeSpan.FromMilliseconds(timeoutMilliseconds).TotalMinutes));
                }

                // Stdout comes first, then stderr. A missing stream counts as empty.
                this.processOutput = (this._process.StandardOutput ?? string.Empty) + (this._process.StandardError ?? string.Empty);

                return _process.ExitCode;
            }
            catch (ProcessException e)
            {
                // Only ProcessException is wrapped here, so the timeout TriggerException passes
                // through unchanged.
                throw new TriggerException("Could not run process to query trigger state", e);
            }
            finally
            {
                // Handlers are detached and the process disposed even on failure. Clearing the
                // field drops TimeSinceLastStart back to zero.
                if (this._process != null)
                {
                    _process.BeforeProcessStart -= OnBeforeTriggerProcessStart;
                    _process.AfterProcessFinish -= OnAfterTriggerProcessFinish;
                    this._process.Dispose();
                }
                this._process = null;
            }
        }

        protected virtual void OnAfterTriggerProcessFinish(object sender, ProcessEventArgs e) { }

        protected virtual void OnBeforeTriggerProcessStart(object sender, ProcessEventArgs e) { }

        protected virtual bool TestExitCode(int exitCode, string processOutput) { return false; }

        protected virtual bool TestOutput(string processOutput, out ITriggerOutput output) { output = new TextTriggerOutput(); return false; }

        private bool TestFileSystem()
        {
            if (!GetCheckFileSystem())
                return false;

            WatcherChangeTypes changeType;
           
            // The monitor is reset only after a detected change, so changes keep accumulating
            // until one fires the trigger.
            var fileChanged = this.filemon.IsChanged(out changeType);
            if (fileChanged)
            {
                this.filemon.Reset();
                this.SetFileSystemResult(true);
                return true;
            }
            else
            {
                this.SetFileSystemResult(false);
                return false;
            }
        }

        protected virtual void SetFileSystemResult(bool result) { }

        /// <summary>
        /// Gets the time since <see cref="LastStartTime"/> or zero if there is no active process.
        /// </summary>
        internal TimeSpan TimeSinceLastStart
        {
            get
            {
                // The result is zero when no process is running or no run has ever started.
                return _process == null || _lastStartTime <= DateTime.MinValue
                    ? TimeSpan.Zero
                    : DateTime.Now.Subtract(_lastStartTime);
            }
        }
        
        /// <summary>
        /// Gets the time when the trigger was last run.
        /// </summary>
        protected DateTime LastStartTime
        {
            get { return _lastStartTime; }
        }
        
        /// <summary>
        /// Terminates the trigger process.
        /// </summary>
        internal void TerminateProcess()
        {
            // A local copy is used because RunChildProcess may clear the field at any moment. A
            // process disposed between the check and the kill raises ObjectDisposedException,
            // which is swallowed.
            Win32Process p = _process;
            try
            {
                if (p != null && p.IsRunning)
                    p.TerminateProcess();
            }
            catch (ObjectDisposedException)
            {}
        }
    }
}
