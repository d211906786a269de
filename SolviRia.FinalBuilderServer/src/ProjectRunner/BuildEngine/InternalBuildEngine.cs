using System.IO;
using System.Linq;
using System.Reflection;
using SolviRia.FinalBuilderServer.Management;
using SolviRia.FinalBuilderServer.ServerAPI;
using SolviRia.FinalBuilderServer.Triggers.Output;

namespace SolviRia.FinalBuilderServer.ProjectRunner.BuildEngine
{
    /// <summary>
    /// Provides functionality to drive the internal build engine.
    /// </summary>
    internal class InternalBuildEngine : IBuildEngine
    {
        private const string FBExecutable = "ServerConsole.exe";

        private readonly string _path;

        /// <summary>
        /// Initializes a new instance of the <see cref="InternalBuildEngine" /> class.
        /// </summary>
        public InternalBuildEngine()
        {
            // The engine executable is expected to sit in the same directory as this assembly.
            _path = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
        }

        /// <summary>
        /// Gets the path to executable that provides the functionality of the build engine.
        /// </summary>
        /// <returns>The path to executable.</returns>
        public string GetExecutablePath()
        {
            return Path.Combine(_path, FBExecutable);
        }

        /// <summary>
        /// Gets the working directory for the build engine
        /// </summary>
        /// <returns></returns>
        public string GetWorkingDirectory()
        {
            //currently we are allowing to start from
            //the same place as the service code
            return _path;
        }

        /// <summary>
        /// Creates the arguments to start the build engine with.
        /// </summary>
        /// <param name="startInfo">The start information.</param>
        /// <returns>The command line representation of the arguments.</returns>
        public string CreateArguments(ProjectStartInformation startInfo)
        {
            //create a text file holding all of the arguments and then
            //use a single argument to locate it
            return EncryptionHelper.ToBase64String("@" + CreateArgumentFile(startInfo));
        }

        /// <summary>
        /// Writes the encrypted arguments, one per line, to a temporary file.
        /// </summary>
        /// <param name="startInfo">The start information.</param>
        /// <returns>The filename of the argument file.</returns>
        private static string CreateArgumentFile(ProjectStartInformation startInfo)
        {
            var project = startInfo.Project;
            // GetTempFileName creates an empty file that is not deleted here. The executable
            // receives its path.
            var filename = Path.GetTempFileName();

            // OpenOrCreate on the fresh empty temp file starts writing at offset zero.
            using (var stream = new FileStream(filename, FileMode.OpenOrCreate, FileAccess.Write))
            {
                using (var writer = new StreamWriter(stream))
                {
                    // Only the file name is kept, with its extension replaced by LogExtension, and
                    // it is then placed under LogDirectory.
                    var logFilename = Path.GetFileNameWithoutExtension(project.ProjectLogFilename) + ServerConstants.LogExtension;

                    // Each switch is encrypted separately and written on its own line.
                    writer.WriteLine(EncryptionHelper.EncryptCommandArgument(string.Format("-*S\"{0}\"", ServerConstants.NexusPipeName)));
                    writer.WriteLine(EncryptionHelper.EncryptCommandArgument(string.Format("-*P\"{0}\"", Path.Combine(ServerConstants.LogDirectory, logFilename))));
                    writer.WriteLine(EncryptionHelper.EncryptCommandArgument(string.Format("-*B\"{0}\"", startInfo.StartedBy)));
                    writer.WriteLine(EncryptionHelper.EncryptCommandArgument(string.Format("-*D\"{0}\"", project.ProjectID)));
                    writer.WriteLine(EncryptionHelper.EncryptCommandArgument(string.Format("-*X\"{0}\"", project.MaxBuildLogs)));
                    writer.WriteLine(EncryptionHelper.EncryptCommandArgument(string.Format("-*Y\"{0}\"", startInfo.BuildId)));
                    writer.WriteLine(EncryptionHelper.EncryptCommandArgument(string.Format("/p\"{0}\"", ProjectFileManager.GetProjectFilePath(project.ProjectFile))));
                    if (project.ValidateBeforeRun)
                    {
                        writer.WriteLine(EncryptionHelper.EncryptCommandArgument("/c"));
                    }

                    foreach (var variable in startInfo.Variables)
                    {
                        // Every variable is written whether or not it is active. Its value is
                        // inserted without any quote or percent escaping.
                        writer.WriteLine(EncryptionHelper.EncryptCommandArgument(string.Format("/V{0}=\"{1}\"", variable.Name, variable.Value)));
                    }

                    // The writer is flushed before the stream is flushed, so buffered text reaches
                    // the file before it is closed.
                    writer.Flush();
                    stream.Flush();
                }
            }

            return filename;
        }
    }
}
