namespace SolviRia.FinalBuilderServer.Logging
{
    /// <summary>
    /// The process-wide logger. Until a host sets one, messages go to the console.
    /// </summary>
    public static class Log
    {
        private static readonly ILogger _DefaultLogger = new ConsoleLogger();
        private static ILogger _Logger;

        public static ILogger Write
        {
            get { return _Logger ?? _DefaultLogger; }
        }

        /// <summary>Null puts the console logger back.</summary>
        public static void Set(ILogger logger)
        {
            _Logger = logger;
        }
    }
}
