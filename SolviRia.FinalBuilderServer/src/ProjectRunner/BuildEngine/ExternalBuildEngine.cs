using System;
using System.IO;
using System.Linq;
using System.Text;
using Microsoft.Win32;
using SolviRia.FinalBuilderServer.ServerAPI;
using SolviRia.FinalBuilderServer.Logging;
using SolviRia.FinalBuilderServer.ProjectRunner;
using SolviRia.FinalBuilderServer.Triggers.Output;

namespace SolviRia.FinalBuilderServer.ProjectRunner.BuildEngine
{
    /// <summary>
    /// Provides functionality to drive an external (to the agent) build engine.
    /// </summary>
    /// <remarks>
    /// The external build engine part of the FB installation that can be used to run projects and obtain
    /// status and logging.
    /// </remarks>
    internal class ExternalBuildEngine : IBuildEngine
    {
        private static readonly string FBExecutable = "FBCMD.exe";
        /// <summary>
        /// The version number 7 is formatted into the key, which gives ...\FinalBuilder\7.0.
        /// </summary>
        private static readonly string FBRegistry32 = string.Format("SOFTWARE\\RentaRel\\FinalBuilder\\{0}.0", 7);
        /// <summary>
        /// The Wow6432Node path is checked second, for a 32-bit install recorded under the
        /// redirected view.
        /// </summary>
        private static readonly string FBRegistry64 = string.Format("SOFTWARE\\Wow6432Node\\RentaRel\\FinalBuilder\\{0}.0", 7);

        private readonly string _path;

        /// <summary>
        /// Initializes a new instance of the <see cref="ExternalBuildEngine" /> class.
        /// </summary>
        public ExternalBuildEngine()
        {
            _path = FindInstallationPath();
        }

        private static string FindInstallationPath()
        {
            RegistryKey fbKey = Registry.LocalMachine.OpenSubKey(FBRegistry32, false);
            try
            {
                // A key that exists but has no Directory value also falls back to the 64-bit path.
                // The first key is overwritten without being closed.
                if (fbKey == null || fbKey.GetValue("Directory") == null)
                {
                    fbKey = Registry.LocalMachine.OpenSubKey(FBRegistry64, false);
                }

                if (fbKey == null || fbKey.GetValue("Directory") == null)
                {
                    throw new BuildEngineException("Failed to get the path of the installed version of FinalBuilder (Registry entries not found).");
                }

                var dir = fbKey.GetValue("Directory").ToString();
                // A non-empty Directory value is still rejected if the folder is missing, so a
                // stale registry entry fails early instead of at launch.
                if(!Directory.Exists(dir))
                {
                    throw new BuildEngineException(string.Format("Failed to get the path of the installed version of FinalBuilder (Registry points to a path that does not exist - '{0}').", dir));
                }
                return dir;
            }
            finally
            {
                if (fbKey != null)
                {
                    fbKey.Close();
                }
            }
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
        /// Gets the working directory for the build engine.
        /// </summary>
        /// <returns></returns>
        public string GetWorkingDirectory()
        {
            return _path;
        }

        /// <summary>
        /// Creates the arguments to start the process with.
        /// </summary>
        /// <param name="startInfo">The start information.</param>
        /// <returns>The command line representation of the arguments.</returns>
        public string CreateArguments(ProjectStartInformation startInfo)
        {
            var project = startInfo.Project;

            var args = new ArgumentBuilder();
            // Switches are added in a fixed sequence, but ArgumentBuilder's Dictionary does not
            // guarantee they are emitted in that sequence.
            args.AddArgument("/p", ProjectFileManager.GetProjectFilePath(project.ProjectFile), true);
            if (project.ValidateBeforeRun)
            {
                args.AddArgument("/c");
            }

            var sb = new StringBuilder();
            foreach (var variable in startInfo.Variables)
            {
                if (variable.IsActive)
                {
                    // A null runtime value becomes empty, so the character replacements below
                    // never fail.
                    var evaluatedValue = variable.GetRuntimeValue(startInfo) ?? string.Empty;
                    // you can't pass quotes to /V variable from the command line
                    //F# seems to support quoted strings, while still failing on a semi-colon.. although it is 'documented' for ruby
                    evaluatedValue = evaluatedValue.Replace('"', '\'').Replace(";", "@@SEMICOLON@@");

                    //FB uses the % as a control character and double % as escaped (% here would have to come from the outside world -- as 
                    //FB would never return these outside variables). - so, there is this loop replace once of % to %%. HOWEVER, for some
                    //reason, FB requires us to put then TWICE on that /V()
                    {
                        // A single % is doubled, and an existing %% is written as %%% and then
                        // skipped past. For example, "a%b" becomes "a%%b", "a%%b" becomes "a%%%b",
                        // and a trailing "%" becomes "%%".
                        var result ="";
                        for(int i=0; i<evaluatedValue.Length; i++)
                        {
                            bool lastChar = i == evaluatedValue.Length - 1;
                            char c = evaluatedValue[i];
                            result += c;
                            if (c == '%')
                            {
                                //if next char is also % then skip it (already escaped)
                                if (lastChar)
                                {
                                    result += '%';
                                }
                                else if (evaluatedValue[i+1] != '%')
                                {
                                    result += '%';
                                }
                                else // (this % char is already doubled up, need to move along another)
                                {
                                    result += '%';// write it again
                                    i++;
                                }
                            }
                        }
                        evaluatedValue = result;
                    }

                    // Variables are separated by ';'. This works because semicolons inside values
                    // were replaced earlier.
                    if(sb.Length > 0)
                    {
                        sb.Append(';');
                    }
                    sb.AppendFormat("{0}=\"{1}\"" , variable.Name, evaluatedValue);
                }
            }

            // With no active variables this still emits a bare /V switch.
            args.AddArgument("/V", sb.ToString(), false);

            args.AddArgument("-*S", ServerConstants.NexusPipeName, true);
            args.AddArgument("-*P", Path.Combine(ServerConstants.LogDirectory, project.ProjectLogFilename), true);
            args.AddArgument("-*B", startInfo.StartedBy, true);
            args.AddArgument("-*D", project.ProjectID, true);
            args.AddArgument("-*N", project.Name, true);
            args.AddArgument("-*X", project.MaxBuildLogs.ToString(), true);
            // The GUID is wrapped in braces here, whereas the internal engine's argument file
            // writes it without them.
            args.AddArgument("-*Y", "{" + startInfo.BuildId + "}", true);

            if (ApplicationConfiguration.EnableLogExceptions)
            {
                args.AddArgument("-LOGEXCEPTIONS");
            }

            // A failure to write trigger output is logged and the -*C switch is left out, so the
            // build still starts.
            try
            {
                string tempFile;
                if (WriteVersionControlOutput(startInfo, out tempFile))
                {
                    args.AddArgument("-*C", tempFile, true);
                }
            }
            catch (Exception e)
            {
                //there are certain other NRE, none-the-less AV's that can happen in here that can cause the server
                //to bail.  protect from this
                var message = "Could not write trigger output to temporary file. " + e.Message;
                ApplicationLogging.Instance.Add("Build Engine", message, EntryType.Error);
            }
            
            return args.ToString();
        }

        /// <summary>
        /// Writes the version control output (if any) to a temporary file.
        /// </summary>
        /// <param name="startInfo">The start info for the build.</param>
        /// <param name="filename">The filename of the temporary file that contains the version control output.</param>
        /// <returns><c>True</c> if the trigger output file contains output; <c>false</c> if it is empty.</returns>
        private static bool WriteVersionControlOutput(ProjectStartInformation startInfo, out string filename)
        {
            filename = null;

            // Only trigger starts can carry version control output.
            if (startInfo.StartMode == ProjectStartMode.Trigger)
            {
                //it has to be a trigger start information
                var ts = startInfo as TriggerStartInformation;
                if (ts != null && ts.Output != null)
                {
                    var output = new FileModificationTriggerOutput();
                    output.Append(ts.Output);
                    // The temp file name is only returned to the caller when WriteToFile reports
                    // that there is content.
                    return output.WriteToFile(out filename);
                }
            }

            return false;
        }
    }
}
