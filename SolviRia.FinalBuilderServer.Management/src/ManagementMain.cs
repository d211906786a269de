namespace SolviRia.FinalBuilderServer.Management
{
    /// <summary>
    /// Static entry point holding a single engine. Start and Stop do nothing until Initialize has
    /// run.
    /// </summary>
    public static class ManagementMain
    {
        private static ManagementEngine _Engine;

        /// <summary>
        /// Initializes the Management backend engine
        /// </summary>
        public static void Initialize()
        {
            // Calling this again replaces the engine without stopping the one before it.
            _Engine = new ManagementEngine();
        }

        /// <summary>
        /// Resets the Management backend configuration to its defaults
        /// </summary>
        public static void ResetConfiguration()
        {
            // This works without Initialize, because it only deletes the data files.
            ManagementEngine.ResetConfiguration();
        }

        /// <summary>
        /// Gets the instance of the Management engine
        /// </summary>
        internal static ManagementEngine Engine
        {
            get { return _Engine; }
        }


        public static bool IsInitialized
        {
            get { return (_Engine != null); }
        }

        public static void Start()
        {
            if (_Engine != null)
            {
                _Engine.Start();
            }
        }

        public static void Stop()
        {
            if (_Engine != null)
            {
                _Engine.Stop();
            }
        }

        /// <summary>
        /// Like ResetConfiguration, this needs no initialized engine and writes straight to the
        /// users file.
        /// </summary>
        public static void ResetUser(string username, string password)
        {
            ManagementEngine.ResetUser(username, password);
        }
    }
}
