/*
 * Starts and supervises one Windows process, optionally as another user, with its standard streams
 * piped back to this object. Callers set the properties, call Start, then use WaitForExit,
 * ExitCode, IsRunning or the captured output, and finally Dispose. Start logs the user on, builds
 * the environment and calls StartProcess, which maps network drives, raises BeforeProcessStart and
 * creates the process. WaitForExit raises AfterProcessFinish. Dispose kills the process tree if it
 * is still running, unmaps the drives and releases the handles. Each property accessor calls
 * CheckDisposed, so using the object after Dispose throws ObjectDisposedException.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;
using System.Security;
using System.Security.Principal;
using System.Text;
using System.Threading;
using SolviRia.FinalBuilderServer.Logging;
using X_Log = SolviRia.FinalBuilderServer.Logging.Log;

namespace SolviRia.FinalBuilderServer.ProcessRunner
{
    public class Win32Process : IProcess, IDisposable
    {
        /// <summary>
        /// Drives mapped under the process's token just before creation and disconnected again in
        /// Dispose.
        /// </summary>
        public List<NetworkMapping> NetworkConnections { get; set; }

        #region Delegates

        /// <summary>
        /// Delegate for <see cref="IProcess.BeforeProcessStart"/> event.
        /// </summary>
        public event EventHandler<ProcessEventArgs> BeforeProcessStart;

        /// <summary>
        /// Delegate for <see cref="IProcess.AfterProcessFinish"/> event.
        /// </summary>
        public event EventHandler<ProcessEventArgs> AfterProcessFinish;

        #endregion // Delegates

        public const int TerminateExitCode = 9956;
        #region Private properties
        private string _username;

        private SecureString _password;
        private bool _redirectstdout = true;

        private bool _redirectstderr = true;

        private string _workingdir;

        private string _executable;

        private string _arguments;

        private bool _started;

        /// <summary>
        /// Filled by CreateProcessAsUser. Until Start succeeds its handles are zero, so the exit
        /// code and wait calls act on a zero handle.
        /// </summary>
        private Structs.PROCESS_INFORMATION processInformation;

        /// <summary>
        /// Login for Username, created in Start and disposed in Dispose. Null means the process
        /// runs under the current Windows identity.
        /// </summary>
        private UserLogin user;

        #endregion // Private properties

        #region Constructor & Destructor
        /// <summary>
        /// Intializes class
        /// </summary>
        public Win32Process()
        {
            extraEnvironmentVariables = new Dictionary <string, string>();
            NetworkConnections = new List <NetworkMapping>();
            processInformation = new Structs.PROCESS_INFORMATION();
        }
        #endregion //Constructor & Destructor

        #region Properties

        /// <summary>
        /// Check if object was disposed
        /// </summary>
        private void CheckDisposed()
        {
            if (disposed)
                throw new ObjectDisposedException(GetType().Name);
        }

        /// <summary>
        /// Gets or sets <see cref="IProcess"/> working directory.
        /// </summary>
        public string WorkingDirectory
        {
            get
            {
                CheckDisposed();
                return _workingdir;
            }
            set
            {
                CheckDisposed();
                _workingdir = value;
            }
        }

        /// <summary>
        /// Gets or sets process executable file.
        /// </summary>
        public string ExecutableFile
        {
            get
            {
                CheckDisposed();
                return _executable;
            }
            set
            {
                CheckDisposed();
                _executable = value;
            }
        }

        /// <summary>
        /// Gets or sets process arguments.
        /// </summary>
        public string Arguments
        {
            get
            {
                CheckDisposed();
                return _arguments;
            }
            set
            {
                CheckDisposed();
                _arguments = value;
            }
        }

        /// <summary>
        /// Gets or sets value indicating if <see cref="IProcess.StandardOutput"/> should be redirected. Default is <c>true</c>.
        /// </summary>
        public bool RedirectStdOut
        {
            get
            {
                CheckDisposed();
                return _redirectstdout;
            }
            set
            {
                CheckDisposed();
                _redirectstdout = value;
            }
        }

        /// <summary>
        /// Gets or sets value indicating if <see cref="IProcess.StandardError"/> should be redirected. Default is <c>true</c>.
        /// </summary>
        public bool RedirectStdErr
        {
            get
            {
                CheckDisposed();
                return _redirectstderr;
            }
            set
            {
                CheckDisposed();
                _redirectstderr = value;
            }
        }

        /// <summary>
        /// Gets or sets process user name.
        /// </summary>
        /// <remarks>Format is: <b>domain</b>\<b>username</b></remarks>
        public string Username
        {
            get
            {
                CheckDisposed();
                return _username;
            }
            set
            {
                CheckDisposed();
                _username = value;
            }
        }

        /// <summary>
        /// Returns the live dictionary, so entries added before Start are applied then. Values may
        /// hold %NAME% references, which CreateEnvironment expands.
        /// </summary>
        public Dictionary<string, string> SetEnvironmentVariables
        {
            get
            {
                CheckDisposed();
                return extraEnvironmentVariables;
            }
        }
        private readonly Dictionary<string,string> extraEnvironmentVariables;

        /// <summary>
        /// Get or sets user password.
        /// </summary>
        public SecureString Password
        {
            get
            {
                CheckDisposed();
                return _password;
            }
            set
            {
                CheckDisposed();
                _password = value;
            }
        }

        /// <summary>
        /// Zero until Start has created the process.
        /// </summary>
        internal IntPtr ProcessHandle
        {
            get
            {
                CheckDisposed();
                return processInformation.hProcess;
            }
        }

        #endregion // Properties

        #region Public methods

        /// <summary>
        /// Starts a process.
        /// </summary>
        public void Start()
        {
            if (_started)
            {
                throw new ProcessException("Process has already been started.");
            }
            if (String.IsNullOrEmpty(_executable))
            {
                throw new ProcessException("No executable has been specified.");
            }

            // The flag is set before the file, directory and login checks, so a Start that fails
            // any of them cannot be retried on this instance.
            _started = true;
            CheckDisposed();

            // Only a value that contains a directory separator is checked on disk. A bare name
            // such as "tool.exe" skips the check and is resolved by CreateProcessAsUser.
            if (_executable.IndexOf(Path.DirectorySeparatorChar) > - 1 && !File.Exists(_executable))
                throw new ProcessException("Executable file not found : "+_executable);
            if (!String.IsNullOrEmpty(_workingdir) && !Directory.Exists(_workingdir))
                throw new ProcessException(String.Format("Working directory not found \"{0}\"", _workingdir));

            if (!String.IsNullOrEmpty(_username))
            {
                // The SecureString is copied into a plain string only for the login call. The
                // user's profile is loaded before CreateEnvironment reads the user's token.
                user = new UserLogin(_username, ExposeSecurePassword(_password));
                user.LoadProfile();
            }
            else
            {
                user = null;
            }

            // Must follow the user setup above, because CreateEnvironment picks the current or the
            // user environment from the user field.
            EnvironmentBlock block = CreateEnvironment();
            StartProcess(user, block);
        }

        /// <summary>
        /// Waits for the process to exit.
        /// </summary>
        public void WaitForExit()
        {
            // uint.MaxValue becomes -1 after the int cast in the overload, which the wait call
            // treats as an infinite wait.
            WaitForExit(uint.MaxValue);
        }

        /// <summary>
        /// Waits for the process to exit or for timeout.
        /// </summary>
        /// <param name="Timeout">Time in miliseconds to wait for process exit.</param>
        public bool WaitForExit(uint Timeout)
        {
            CheckDisposed();

            uint Status = 0;



            try
            {
                // The uint timeout is cast to int, so values above int.MaxValue wrap to negative
                // numbers.
                Status = NativeMethods.WaitForSingleObject(processInformation.hProcess, (int)Timeout);
            }
            catch (ThreadAbortException)
            {
                // Clear the abort flag on current thread
                Thread.ResetAbort();
                // Try and terminate the process
                TerminateProcess();
                // After an aborted wait the process tree is killed and the status forced to
                // failed, so the method throws once the finish event has run.
                Status = Enums.WaitReturn.WAIT_FAILED;
            }

            // The finish handlers get the same token that was used to start the process. They run
            // after every wait, including one that timed out.
            IntPtr tkn = user == null ? WindowsIdentity.GetCurrent().Token : user.Token;
            OnAfterProcessFinish(tkn);


            // WAIT_OBJECT_0 or WAIT_ABANDONED
            if ((Status == Enums.WaitReturn.WAIT_OBJECT_0) || (Status == Enums.WaitReturn.WAIT_ABANDONED))
            {
                X_Log.Write.Debug("Process", "Exit code "+ExitCode);
                return false;
            }
            else if (Status == Enums.WaitReturn.WAIT_FAILED)
            {
                throw ProcessException.FromLastError("Failed to wait for process");
            }
            else
                return true;
        }

        /// <summary>
        /// Terminates a process.
        /// </summary>
        /// <remarks>This will terminate a process by calling <see cref="ProcessTreeTerminator"/>.</remarks>
        /// <seealso cref="ProcessTreeTerminator"/>
        /// <exception cref="ProcessException"/>
        public void TerminateProcess()
        {
            TerminateProcess(false);
        }

        private void TerminateProcess(bool disposing)
        {
            if(!disposing)
                CheckDisposed();

            // Kills the process and its children by process id rather than by handle.
            ProcessTreeTerminator.TerminateProcessTree(processInformation.dwProcessId);
        }

        #endregion

        #region public properties

        /// <summary>
        /// Returns process exit code.
        /// </summary>
        /// <exception cref="ProcessException"/>
        public int ExitCode
        {
            get
            {
                CheckDisposed();
                UInt32 ExitCode;

                // Does not wait. While the process still runs, this returns the still-active code
                // (259).
                if (!NativeMethods.GetExitCodeProcess(processInformation.hProcess, out ExitCode))
                    throw ProcessException.FromLastError("Failed to get process exit code");
                X_Log.Write.Debug("Process", "Returning exit code "+ExitCode);
                return (int)ExitCode;
            }
        }

        /// <summary>
        /// Gets value indicating if process is still running.
        /// </summary>
        public bool IsRunning
        {
            get
            {
                try
                {
                    // Any ProcessException is reported as not running.
                    return GetIsRunning(false);
                }
                catch (ProcessException)
                {
                    return false;
                }
            }
        }

        private bool GetIsRunning(bool disposing)
        {
            if (!disposing)
                CheckDisposed();

            UInt32 ExitCode;
            // A failed query, for example on the zero handle of a process that never started,
            // counts as not running.
            if (!NativeMethods.GetExitCodeProcess(processInformation.hProcess, out ExitCode))
                return false;

            // STILL_ACTIVE
            return (ExitCode == 259);
        }

        /// <summary>
        /// Returns process standard output stream. 
        /// </summary>
        /// <remarks>Returns a valid value when <see cref="IProcess.RedirectStdOut"/> is true and the process was started.
        /// Returns <see cref="String.Empty"/> when <see cref="IProcess.RedirectStdOut"/> is true but no output was captured.
        /// Returns null when <see cref="IProcess.RedirectStdOut"/> is false.</remarks>
        public string StandardOutput
        {
            get
            {
                CheckDisposed();

                // The readers exist only after StartProcess redirected the stream, so before Start
                // this falls through to the default below.
                if(stdOut != null)
                    return stdOut.Output;

                return _redirectstdout ? String.Empty : null;
            }
        }

        /// <summary>
        /// Returns process error output stream.
        /// </summary>
        /// <remarks>Returns a valid value when <see cref="IProcess.RedirectStdErr"/> is true and the process was started.
        /// Returns <see cref="String.Empty"/> when <see cref="IProcess.RedirectStdErr"/> is true but no output was captured.
        /// Returns null when <see cref="IProcess.RedirectStdErr"/> is false.</remarks>
        public string StandardError
        {
            get
            {
                CheckDisposed();

                if (stdErr != null)
                    return stdErr.Output;

                return _redirectstderr ? String.Empty : null;
            }
        }

        /// <summary>
        /// Text written to the child's standard input. When null or empty, no input pipe is
        /// created.
        /// </summary>
        public string StdInValue { get; set; }

        #endregion //public properties

        #region Private methods

        private PipeReader stdOut = null;

        private PipeReader stdErr = null;

        private PipeWriter stdIn = null;

        private void StartProcess(UserLogin user, EnvironmentBlock environment)
        {
            Structs.SECURITY_ATTRIBUTES saProcess = new Structs.SECURITY_ATTRIBUTES();
            Structs.SECURITY_ATTRIBUTES saThread = new Structs.SECURITY_ATTRIBUTES();
            Structs.STARTUPINFO si = new Structs.STARTUPINFO();

            // Standard handles are passed only if at least one stream is redirected or input is
            // given. Streams left unset in si then get no handle.
            if (_redirectstderr || _redirectstdout || !String.IsNullOrEmpty(StdInValue))
            {
                si.dwFlags = (int)Enums.STARTF.STARTF_USESTDHANDLES;

                if (_redirectstdout)
                {
                    stdOut = new PipeReader();
                    si.hStdOutput = stdOut.WriteHandle;
                }
                else
                    stdOut = null;

                if (_redirectstderr)
                {
                    stdErr = new PipeReader();
                    si.hStdError = stdErr.WriteHandle;
                }
                else
                    stdErr = null;

                if (!string.IsNullOrEmpty(StdInValue))
                {
                    stdIn = new PipeWriter();
                    si.hStdInput = stdIn.ReadHandle;
                    // The input is written to the pipe before the process exists, so the child
                    // reads it from the pipe buffer once it starts.
                    stdIn.Write(StdInValue);
                }
                else
                    stdIn = null;
            }

            // The working directory is fixed to this process's current directory, and the property
            // later returns that value.
            if(String.IsNullOrEmpty(_workingdir))
                _workingdir = Environment.CurrentDirectory;

	
            X_Log.Write.Debug("Process",String.Format("Starting {0} {1}",_executable,_arguments));

            WindowsIdentity windowsIdentity;
            // The current identity is used only when there is no login, so windowsIdentity is null
            // exactly when user is set. The three ternaries below rely on this to pick the same
            // token.
            if(user == null)
                windowsIdentity = WindowsIdentity.GetCurrent();
            else
                windowsIdentity = null;
            // With the current identity, drives map without explicit credentials, and mappings
            // that carry no credentials of their own connect as the caller.
            MapNetworkConnections(windowsIdentity == null ? user.Token : windowsIdentity.Token, windowsIdentity != null);

            OnBeforeProcessStarted(windowsIdentity == null ? user.Token : windowsIdentity.Token);
            // Pins the environment block so its address stays fixed during the native call. A null
            // block leaves the handle unallocated, so IntPtr.Zero is passed and the child inherits
            // this process's environment.
            GCHandle pinnedEnvironment = environment == null ? new GCHandle() : GCHandle.Alloc(environment.GetBlock(), GCHandleType.Pinned);
            try
            {
            if (!NativeMethods.CreateProcessAsUser(windowsIdentity == null ? user.Token : windowsIdentity.Token,
                    null, 
                    CreateFilename(_executable, _arguments),
                    ref saProcess, ref saThread,
                     _redirectstdout || _redirectstderr,
                    Enums.CreationFlags.CREATE_NO_WINDOW | Enums.CreationFlags.CREATE_UNICODE_ENVIRONMENT,
                    pinnedEnvironment.IsAllocated ? pinnedEnvironment.AddrOfPinnedObject():IntPtr.Zero, 
                    _workingdir,
                   ref si,  out processInformation))
            {
                throw ProcessException.FromLastError("Could not create process {0} with arguments {1} from working dir {2}", _executable, _arguments, _workingdir);
            }
            }
            finally
            {
                // The identity and the pin are released whether or not creation succeeded. The
                // user token stays with the login until Dispose.
                if(windowsIdentity != null) windowsIdentity.Dispose();
            if (pinnedEnvironment.IsAllocated)
                    pinnedEnvironment.Free();
            }
            // Reading starts only after the child holds the write ends, so the readers keep
            // draining the pipes while it runs.
            if(stdOut != null)
                stdOut.StartReading();

            if(stdErr != null)
                stdErr.StartReading();

            X_Log.Write.Debug("Process", "Started process.");
        }

        private void MapNetworkConnections(IntPtr token, bool useDefaultCredentials)
        {
            if (NetworkConnections != null && NetworkConnections.Count > 0)
            {
                // Drive mappings are made while impersonating the target token, so they belong to
                // the account the process runs as.
                using (WindowsImpersonationContext imp = WindowsIdentity.Impersonate(token))
                {
                    string username = null;
                    string password = null;
                    //only set the username/password if we are not using the process credentials.
                    if (!useDefaultCredentials)
                    {
                        username = _username;
                        password = ExposeSecurePassword(_password);
                    }
                    foreach (NetworkMapping mapping in NetworkConnections)
                    {
                        try
                        {
                            // A mapping with its own credentials uses them. Any other mapping uses
                            // the process credentials, or null when the caller's identity is used.
                            if (mapping.UseCredentials)
                                NetworkConnection.Map(mapping.Drive, mapping.Share, mapping.Username, mapping.Password);
                            else
                                NetworkConnection.Map(mapping.Drive, mapping.Share, username, password);
                        }
                        catch (Exception ex)
                        {
                            ApplicationLogging.Instance.Add("Process Runner",
                                String.Format("Could not map network share '{0}' to drive '{1}:'. {2}", mapping.Share,
                                    mapping.Drive, ex.Message), EntryType.Warning);
                            // The first failed mapping is logged, then rethrown. This aborts Start
                            // before the process is created, and later mappings are not attempted.
                            throw new ProcessException(String.Format("Could not map network share '{0}' to drive '{1}:'. {2}", mapping.Share,
                                mapping.Drive, ex.Message));
                        }
                    }

                    imp.Undo();
                }
            }
        }

        private void UnmapNetworkConnections(IntPtr token)
        {
            if (NetworkConnections.Count > 0)
            {
                using (WindowsImpersonationContext imp = WindowsIdentity.Impersonate(token))
                {
                    foreach (NetworkMapping mapping in NetworkConnections)
                    {
                        // A failed disconnect is only logged, and the loop goes on to the
                        // remaining drives.
                        try
                        {
                            NetworkConnection.Disconnect(mapping.Drive);
                        }
                        catch (Exception ex)
                        {
                            ApplicationLogging.Instance.Add("Process Runner",
                                String.Format("Could not unmap network share '{0}'. {1}", mapping.Drive,
                                    ex.Message),
                                EntryType.Warning);
                        }
                    }
                }
            }

        }

        private static StringBuilder CreateFilename(string Filename, string Arguments)
        {
            StringBuilder sb = new StringBuilder();

            // lpApplicationName is null, so this whole string is the command line. The file name is
            // quoted, so for example "tool.exe" and "-v" give "\"tool.exe\" -v", and null arguments
            // leave a trailing space.
            sb.AppendFormat("\"{0}\" {1}", Filename, Arguments);

            return sb;

        }

        internal static string ExposeSecurePassword(SecureString Password)
        {
            // Copies the secret into an unmanaged BSTR, makes a managed string from it and frees
            // the BSTR in the finally block. The returned string is plain text.
            IntPtr ptr = Marshal.SecureStringToBSTR(Password);
            try
            {
                return Marshal.PtrToStringBSTR(ptr);
            }
            finally
            {
                Marshal.FreeBSTR(ptr);
            }
        }

        private void SetExtraEnvironmentVariables()
        {
            foreach (var entry in extraEnvironmentVariables)
            {
                // Sets the variables on this server process itself, after expanding them against
                // its own environment. They reach the child through inheritance and stay set on
                // this process afterwards.
                Environment.SetEnvironmentVariable(entry.Key,Environment.ExpandEnvironmentVariables(entry.Value));
            }
        }

        private EnvironmentBlock CreateEnvironment()
        {
            // Without a login no block is built: the variables go into this process's environment
            // and null makes the child inherit it.
            if (user == null)
            {
                SetExtraEnvironmentVariables();
                return null;
            }
            EnvironmentBlock environment = new EnvironmentBlock(user.Token);
            foreach (var entry in extraEnvironmentVariables)
            {
                 var builder = new StringBuilder(1024);
                 // Expands a value against the user's own variables, for example %USERPROFILE%\bin
                 // to that user's profile path. When expansion fails (for instance a result longer
                 // than the 1024-character buffer), the raw value is stored.
                 if (NativeMethods.ExpandEnvironmentStringsForUser(user.Token, entry.Value, builder, 1024))
                    environment.SetEnvironmentVariable(entry.Key, builder.ToString());
                 else
                    environment.SetEnvironmentVariable(entry.Key, entry.Value);
            }
            return environment;
        }
        #endregion // Private methods
        #region IDisposable methods

        /// <summary>
        /// Disposes class and dependant objects.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        private bool disposed;

        /// <summary>
        /// Destructor.
        /// </summary>
        ~Win32Process()
        {
            Dispose(false);
        }
        /// <summary>
        /// Helper method for IDisposable implementation
        /// </summary>
        protected void Dispose(bool disposing)
        {
            if (!disposed)
            {
                // Set first, so a second Dispose or the finalizer does nothing, and so the checks
                // inside the calls below are skipped through their disposing flags.
                disposed = true;

                try
                {
                    // Only a process that is still running is killed. A never-started instance
                    // fails the exit-code query and skips this step.
                    if (GetIsRunning(true))
                        TerminateProcess(true);
                }
                catch (ProcessException e)
                {
                    ApplicationLogging.Instance.Add("Process Runner",
                        String.Format("An error occured while attempting to terminate {0}: {1}", _executable, e),
                        EntryType.Warning);
                }
                if (NetworkConnections != null && NetworkConnections.Count > 0)
                {
                    try
                    {
                        // Unmapping impersonates the same account that mapped the drives.
                        IntPtr tkn = user == null ? WindowsIdentity.GetCurrent().Token : user.Token;
                        UnmapNetworkConnections(tkn);
                    }
                    catch (Exception ex)
                    {
                        ApplicationLogging.Instance.Add("Process Runner",
                            String.Format("Could not impersonate user to unmap network connections. {0}", ex.Message),
                            EntryType.Warning);
                    }

                }

                try
                {
                    NativeMethods.CloseHandle(processInformation.hProcess);
                    NativeMethods.CloseHandle(processInformation.hThread);
                }
                finally
                {
                    // Managed members are released only on an explicit Dispose. From the finalizer
                    // they may already be collected.
                    if (disposing)
                    {
                        if (stdOut != null) stdOut.Dispose();
                        if (stdErr != null) stdErr.Dispose();
                        if (stdIn != null) stdIn.Dispose();

                        if (user != null) user.Dispose();

                        stdOut = null;
                        stdErr = null;
                        stdIn = null;
                        user = null;
                        // The password object passed in by the caller is disposed here too, so the
                        // caller cannot reuse it afterwards.
                        if (_password != null) _password.Dispose();
                    }
                }
            }

        }
        #endregion // IDisposable methods

        #region Event invokers

        /// <summary>
        /// Invokes <see cref="Win32Process.BeforeProcessStart"/> event.
        /// </summary>
        /// <param name="token">Token of the user the process runs as.</param>
        protected void OnBeforeProcessStarted(IntPtr token)
        {
            if (BeforeProcessStart != null)
                BeforeProcessStart(this, new ProcessEventArgs(token));
        }

        /// <summary>
        /// Invokes <see cref="Win32Process.AfterProcessFinish"/> event.
        /// </summary>
        /// <param name="token">Token of the user the process runs as.</param>
        protected void OnAfterProcessFinish(IntPtr token)
        {
            if (AfterProcessFinish != null)
                AfterProcessFinish(this, new ProcessEventArgs(token));
        }

        #endregion // Event invokers
    }
}
