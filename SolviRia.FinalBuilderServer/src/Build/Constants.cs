/*
 * Defines where the application keeps its logs: a Logging folder under the application data path,
 * with Projects and Application subfolders beneath it.
 */
using System.IO;
using SolviRia.FinalBuilderServer.Logging;

namespace SolviRia.FinalBuilderServer.Build
{
    public static class Constants
    {
        public static string Base_Logging_Directory = Path.Combine(ApplicationConfiguration.ApplicationDataPath, "Logging");
        public static string Base_Project_Logging_Directory = Path.Combine(Base_Logging_Directory, "Projects");
        public static string Application_Logging_Directory = Path.Combine(Base_Logging_Directory, "Application");
        /// <summary>
        /// The provider fills the {0} slot in this pattern when it names each rolling application
        /// log file.
        /// </summary>
        public static IRollingFileNameProvider Application_Log_FileName_Provider = new DateBasedRollingFileNameProvider("{0} - Application.txt");
    }
}
