/*
 * Runs the build server as a lazily created singleton that a host drives through Initialise, Start
 * and Stop. Initialise sets up console and rolling-file logging, with debug output gated by the
 * engine's diagnostic option. It also sends unhandled exceptions to the event log, creates the
 * engine and configures remoting from the entry assembly's .config file. Start and Stop run the
 * engine and raise StatusChanged through the Status setter, and Stop leaves a fresh engine behind
 * so Start can run again. The class also caches each auth token's ViewProjects permission result.
 */
using System;
using System.Reflection;
using System.Runtime.Remoting;
using System.Text;
using SmartAssembly.Attributes;
using SolviRia.FinalBuilderServer.Engine;
using SolviRia.FinalBuilderServer.Logging;
using SolviRia.FinalBuilderServer.Common;
using SolviRia.FinalBuilderServer.Build;
using Constants=SolviRia.FinalBuilderServer.Build.Constants;

namespace SolviRia.FinalBuilderServer
{
    [DoNotObfuscateType]
    public class ServerMain : IHostable, IDisposable
    {
        private ServerEngine _engine;
        private RollingTextWriterLogger _rollingTextWriterLogger;
        private bool _isInitialised;

        public void Initialise()
        {
            // Repeat calls return at once, so logging, the exception hook and remoting
            // registration are set up only once.
            if (_isInitialised)
                return;

            bool useServiceCredentials;
            // IsInteractive changes only when the setting exists, and then it takes the setting's
            // value directly.
            if (ApplicationConfiguration.TryGetConfiguration<bool>("UseServiceCredentials", out useServiceCredentials))
                IsInteractive = useServiceCredentials;

            _rollingTextWriterLogger = new RollingTextWriterLogger(
                Build.Constants.Application_Logging_Directory,
                Constants.Application_Log_FileName_Provider);

            var logger = new CompositeLogger(new ILogger[] { new ConsoleLogger(), _rollingTextWriterLogger });
            // Each debug message passes through logger_DebugMessage, which sets Cancel from the
            // engine's options.
            logger.DebugMessage += logger_DebugMessage;
            
            // Dispose later resets Log to null.
            Logging.Log.Set(logger);
            AppDomain.CurrentDomain.UnhandledException += CurrentDomain_UnhandledException;
                
            _engine = new ServerEngine();

            // An entry assembly at C:\App\Server.exe gives C:\App\Server.exe.config.
            string configPath = string.Format(System.Globalization.CultureInfo.InvariantCulture, "{0}.config", Assembly.GetEntryAssembly().Location);
            RemotingConfiguration.Configure(configPath, false);
            // SingleCall creates a new FBServerManager for each remote call, so no state is kept
            // between calls.
            RemotingConfiguration.RegisterWellKnownServiceType(typeof(FBServerManager), "FBServerManager.rem", WellKnownObjectMode.SingleCall);
            _isInitialised = true;
            // Because the setter raises StatusChanged, subscribers see Stopped as soon as
            // initialisation finishes.
            Status = GuestStatus.Stopped;
        }

        void logger_DebugMessage(object sender, DebugMessageEventArgs e)
        {
            // Debug messages are cancelled until the engine has options loaded; after that they
            // pass only when Enable_Diagnostic_Logging is true.
            if (_engine.Options != null && _engine.Options.Global != null)
                e.Cancel = !_engine.Options.Global.Enable_Diagnostic_Logging;
            else
                e.Cancel = true;
            
        }

        internal RollingTextWriterLogger Logger
        {
            get { return _rollingTextWriterLogger; }
        }

        internal ServerEngine Engine
        {
            get
            {
                return _engine;
            }
        }

        public bool IsInteractive { get; set; }

        #region Singleton

        /// <summary>
        /// The constructor is private, so the only instance comes from Instance.
        /// </summary>
        private ServerMain()
        {
            IsInteractive = false;
            _viewProjectsPermissionCache = new System.Collections.Generic.Dictionary<string, bool>();
        }
        private static ServerMain _instance = null;

        /// <summary>
        /// The instance is created on first access, and no lock is taken.
        /// </summary>
        public static ServerMain Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new ServerMain();
                }
                return _instance;
            }
        }

        #endregion

        #region IHostable Members

        public event EventHandler<StatusChangedEventArgs> StatusChanged;

        GuestStatus _status;
        public GuestStatus Status
        {
            get { return _status; }
            // Every assignment raises StatusChanged, even when the value does not change.
            protected set
            {
                _status = value;
                OnStatusChanged();
            }
        }

        public void Start(string[] args)
        {
            // Covers Start before Initialise or after Dispose, but only creates the engine; it
            // does not set up logging or remoting.
            if (_engine == null)
                _engine = new ServerEngine();

            _engine.Start();
            Status = GuestStatus.Running;
        }

        public void Stop()
        {
            if (_engine != null)
            {
                _engine.Stop();
                _engine.Dispose();
                // The stopped engine is disposed and replaced, so a later Start has a fresh engine
                // to run.
                _engine = new ServerEngine();
            }
            Status = GuestStatus.Stopped;
        }

        protected void OnStatusChanged()
        {
            if (StatusChanged != null)
                StatusChanged(this, new StatusChangedEventArgs(Status));
        }

        #endregion


        #region Caching
        private readonly object _cacheLock = new object();
        /// <summary>
        /// Maps each auth token to its last ViewProjects result; access goes through _cacheLock,
        /// and InvalidateViewProjectsCache empties it.
        /// </summary>
        private readonly System.Collections.Generic.Dictionary<string, bool> _viewProjectsPermissionCache;
        
        public void InvalidateViewProjectsCache()
        {
            lock (_cacheLock)
            {
                _viewProjectsPermissionCache.Clear();
            }
        }

        /// <summary>
        /// The lock covers only the dictionary, not the remote check, so two callers missing the
        /// same token may both query it, and the later write stays.
        /// </summary>
        public bool HasViewProjectsPermission(string authToken)
        {
            bool cachedPermission;
            bool isCached;
            lock (_cacheLock)
            {
                isCached = _viewProjectsPermissionCache.TryGetValue(authToken, out cachedPermission);
            }
            if (isCached == false)
            {
                bool hasViewPermission = false;
                Action<SolviRia.FinalBuilderServer.Management.Remoting.IAuthorizationService> service = s =>
                                                                                       {
                                                                                           hasViewPermission =
                                                                                               s.HasPermission(
                                                                                                    new SolviRia.FinalBuilderServer.Management.Authentication.ClientAuthentication(authToken),
                                                                                                    SolviRia.FinalBuilderServer.Management.Roles.Permission.ViewProjects);
                                                                                       };
                // Any failure of the remote call counts as no permission, and that false stays
                // cached until the cache is invalidated.
                try
                {
                    SolviRia.FinalBuilderServer.Remoting.ManagementHelper.AuthorizationService(service);
                }
                catch
                {
                    hasViewPermission = false;
                }

                lock (_cacheLock)
                {
                    _viewProjectsPermissionCache[authToken] = hasViewPermission;
                }
                return hasViewPermission;
            } 
            return cachedPermission;
        }
        #endregion

        void CurrentDomain_UnhandledException(object sender, UnhandledExceptionEventArgs e)
        {
            // The formatted exception goes to the event log, not to the rolling logger.
            Exception ex = (Exception)e.ExceptionObject;
            StringBuilder sb = new StringBuilder();
            ApplicationLogging.FormatException(sb, ex);
            ServerErrorLogger.LogErrorToEventLog(sb.ToString());
        }

        public void Dispose()
        {
            // Log is reset before the rolling logger it routes to is disposed.
            Logging.Log.Set(null);

            if (_rollingTextWriterLogger != null)
            {
                _rollingTextWriterLogger.Dispose();
                _rollingTextWriterLogger = null;
            }

            // Unlike Stop, Dispose does not call Stop on the engine and does not replace it.
            if (_engine != null)
                _engine.Dispose();
            _engine = null;
        }
    }
}
