namespace SolviRia.FinalBuilderServer.ServerAPI
{
    /// <summary>
    /// File extensions and pipe names shared with the build tool and the logging service. Pipe
    /// names are plain names, as System.IO.Pipes takes them.
    /// </summary>
    public static class ServerConstants
    {
        public const string CompressedExtension = ".fbz7";

        public const string UncompressedExtension = ".fbp7";

        public const string LogExtension = ".fbl7";

        /// <summary>
        /// The logging service's pipe that the server sends its requests to.
        /// </summary>
        public const string LogPipeName = "FBServer7.Log";

        /// <summary>
        /// The logging service's pipe that the build tool writes build logs to.
        /// </summary>
        public const string NexusPipeName = "FBServer7.Nexus";

        public static string LogDirectory
        {
            get { return ApplicationConfiguration.ProjectLogDataPath; }
        }
    }
}
