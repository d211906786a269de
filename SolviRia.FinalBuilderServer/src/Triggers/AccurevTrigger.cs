using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Xml;
using System.Xml.Serialization;
using Microsoft.Win32;
using SolviRia.FinalBuilderServer.Management;
using SolviRia.FinalBuilderServer.ProcessRunner;
using SolviRia.FinalBuilderServer.ServerAPI;
using SolviRia.FinalBuilderServer.Triggers.Output;


namespace SolviRia.FinalBuilderServer.Triggers
{
    /// <summary>
    /// Polls "accurev hist" for transactions between the previous check and now. It watches either
    /// a local workspace (used as the working directory) or a depot with an optional stream.
    /// </summary>
    [Serializable]
    [DisplayName("Accurev Trigger")]
    [ControlPath("./TriggerControls/ucAccurevTrigger.ascx")]
    public class AccurevTrigger : BaseVersionControlTrigger
    {
        /// <summary>
        /// Quoted separators keep '/' and ':' fixed whatever the current culture's date and time
        /// separators are.
        /// </summary>
        private const string AccurevDateFormat = "yyyy'/'MM'/'dd HH':'mm':'ss";
        private const string AccurevRegistryKey = @"SOFTWARE\Accurev";
        private const string AccurevExecutablePath = @"bin\Accurev.exe";

        private string _executablePath;
        /// <summary>
        /// Highest transaction id accepted so far, starting at 0. Transactions at or below it are
        /// dropped, which removes repeats when time windows overlap.
        /// </summary>
        private int lastTransactionID;

        #region Properties

        /// <summary>
        /// Determines whether to sync the computer's time to the Accurev server time.
        /// </summary>
        public bool SyncTime { get; set; }

        /// <summary>
        /// Determines whether to get latest file versions if monitoring a workspace.
        /// </summary>
        public bool GetLatest { get; set; }

        /// <summary>
        /// Determines whether to monitor a workspace or simply a collection of files in a depot/stream.
        /// </summary>
        public bool UseWorkspace { get; set; }
        
        /// <summary>
        /// Get or set the depot to monitor.
        /// </summary>
        public string Depot { get; set; }

        /// <summary>
        /// Get or set the stream in the depot to monitor.
        /// </summary>
        public string Stream { get; set; }

        /// <summary>
        /// Get or set path to workspace to monitor.
        /// </summary>
        public string WorkspacePath { get; set; }

        /// <summary>
        /// Determines whether the user should be logged in at css login. This is best when using an accurev token.
        /// </summary>
        public bool LoginRequired { get; set; }

        /// <summary>
        /// Get or set the Accurev username, only required if LoginRequired is true.
        /// </summary>
        public string Username { get; set; }

        /// <summary>
        /// Get or set the Accurev password encrypted (only required if LoginRequiredis true).
        /// </summary>
        [XmlElement("Token")]
        public string Password { get; set; }

        /// <summary>
        /// Get or set the Accurev server to connect to. For single user/server installs use the loopback address e.g. 127.0.0.1.
        /// </summary>
        public string Server { get; set; }

        /// <summary>
        /// Get or set the path to the accurev executable.
        /// </summary>
        public string ExecutablePath
        {
            get
            {
                // The registry lookup runs whenever no path is stored. Its result, including the
                // "accurev.exe" fallback, is kept for later reads.
                if (string.IsNullOrEmpty(_executablePath))
                {
                    _executablePath = FindAccurevPath();
                }
                return _executablePath;
            }
            set { _executablePath = value; }
        }


        #endregion

        #region Constructor

        public AccurevTrigger()
        {
            OnTriggered += AccurevTrigger_OnTriggered;
        }


        #endregion

        #region Events

        /// <summary>
        /// Runs after the trigger fires. Only in workspace mode with GetLatest does it run "accurev
        /// update" in WorkspacePath. A non-zero exit throws TriggerException.
        /// </summary>
        private void AccurevTrigger_OnTriggered(object sender, EventArgs e)
        {
            if (GetLatest && UseWorkspace)
            {
                Win32Process process = CreateProcess(GetExecutable(), GetWorkingDir(), "update");
                process.Start();
                process.WaitForExit();
                if (process.ExitCode != 0)
                {
                    throw new TriggerException(string.Format("Could not update files in workspace '{0}'. {1}", WorkspacePath, process.StandardOutput));
                }
            }
        }

        #endregion

        #region Methods
        /// <summary>
        /// Searches the system's registry for the path to Accurev - if the user needs 
        /// to explicitly state the executable then typing "accurev.exe" will suffice if
        /// it has been added to the PATH system variable.
        /// </summary>
        /// <returns>The Accurev path</returns>
        public static string FindAccurevPath()
        {
            using (RegistryKey key = Registry.LocalMachine.OpenSubKey(AccurevRegistryKey))
            {
                if (key != null)
                {
                    // CurrentVersion is opened as a key path under HKLM, not under the Accurev
                    // key.
                    string currentVersion = key.GetValue("CurrentVersion") as string;
                    if (!string.IsNullOrEmpty(currentVersion))
                    {
                        using (RegistryKey versionKey = Registry.LocalMachine.OpenSubKey(currentVersion))
                        {
                            if (versionKey != null)
                            {
                                string installPath = versionKey.GetValue("InstallPath") as string;
                                if (!string.IsNullOrEmpty(installPath))
                                {
                                    return Path.Combine(installPath, AccurevExecutablePath);
                                }
                            }
                        }
                    }
                }
            }
            return "accurev.exe";
        }

        /// <summary>
        /// Sets the accurev password, this method encryptes the password provided.
        /// </summary>
        public void SetAccurevPassword(string password)
        {
            // Null or empty is stored as an empty string rather than encrypted. GetAccurevPassword
            // maps empty back to empty without decrypting.
            if (string.IsNullOrEmpty(password))
            {
                Password = string.Empty;
                return;
            }
            Password = EncryptionHelper.EncryptString(password);
        }

        /// <summary>
        /// Get the accurev password (decrypted).
        /// </summary>
        private string GetAccurevPassword()
        {
            if (string.IsNullOrEmpty(Password))
            {
                return string.Empty;
            }
            return EncryptionHelper.DecryptPlainString(Password);
        }

        /// <summary>
        /// Escapes double quotes so a value cannot break out of its quoted argument.
        /// </summary>
        private static string EscapeArgument(string value)
        {
            // Only double quotes are escaped. For example, a"b becomes a\"b.
            return value == null ? null : value.Replace("\"", "\\\"");
        }

        /// <summary>
        /// Gets the appropriate arguments to use in the Accurev.exe process startup.
        /// </summary>
        protected override string GetArguments()
        {
            //you need to add 2 seconds here or else you can get repeats.
            DateTime previousTime = GetComparisonDateTime().AddSeconds(2); 
            StringBuilder sb = new StringBuilder();
            sb.Append(" hist");

            if (!string.IsNullOrEmpty(Server))
            {
                // The server value is inserted unquoted.
                sb.AppendFormat(" -H {0}", Server);
            }
            // Range is written as -t "start-end" in local time, where start is the comparison time
            // plus 2 seconds.
            sb.AppendFormat(" -t \"{0}-{1}\"", previousTime.ToString(AccurevDateFormat),
                DateTime.Now.ToString(AccurevDateFormat));

            // In workspace mode no depot or stream is passed. The process runs in WorkspacePath
            // instead.
            if (!UseWorkspace)
            {
                //If only monitoring files in a depot/stream
                sb.AppendFormat(" -p \"{0}\"", EscapeArgument(Depot));
                if (!string.IsNullOrEmpty(Stream))
                {
                    sb.AppendFormat(" -s \"{0}\"", EscapeArgument(Stream));
                }
            }

            // -fx asks for XML output, which GetModifiedFiles parses.
            sb.Append(" -fx");
            return sb.ToString();
        }

        /// <summary>
        /// Gets an automatically generated description for the trigger.
        /// </summary>
        protected override string GetAutomaticDescription(ProjectCollection projects)
        {
            if (UseWorkspace)
            {
                return string.Format("Monitor workspace '{0}'", WorkspacePath);
            }
            return string.Format("Monitor the {0} stream in the {1} depot",
                string.IsNullOrEmpty(Stream) ? "default" : Stream, Depot);
        }

        /// <summary>
        /// Clones the current instance and fixes the updateable's event handler.
        /// </summary>
        public override object Clone()
        {
            // Removes the handler bound to this instance and binds the clone's own, so the clone's
            // event acts on the clone's settings.
            AccurevTrigger trigger = (AccurevTrigger)base.Clone();
            trigger.OnTriggered -= AccurevTrigger_OnTriggered;
            trigger.OnTriggered += trigger.AccurevTrigger_OnTriggered;
            return trigger;
        }

        /// <summary>
        /// Returns the path to the Accurev executable if one has been provided.
        /// </summary>
        protected override string GetExecutable()
        {
            if (string.IsNullOrEmpty(ExecutablePath))
            {
                throw new TriggerException("No path has been specified for Accurev.exe.");
            }
            // Existence is checked on every call, so an executable that disappears surfaces as a
            // TriggerException.
            if (!File.Exists(ExecutablePath))
            {
                throw new TriggerException(string.Format("The path '{0}' to the accurev executable is not valid.", ExecutablePath));
            }
            return ExecutablePath;
        }

        /// <summary>
        /// Returns an empty string if the trigger is not using a workspace, else the path of the workspace
        /// </summary>
        protected override string GetWorkingDir()
        {
            if (UseWorkspace && string.IsNullOrEmpty(WorkspacePath))
            {
                throw new TriggerException("No workspace path has been provided.");
            }

            // Depot mode needs no local workspace, so no working directory is used.
            if (!UseWorkspace)
            {
                //If only monitoring files in a depot/stream (doesn't require a workspace on the local machine)
                return string.Empty;
            }

            return WorkspacePath;
        }

        /// <summary>
        /// Synchronise time, and login before checking for changes
        /// </summary>
        protected override void BeforeTest()
        {
            // Login runs before time sync, and both run before the hist command.
            base.BeforeTest();
            //Handle the login if required (required if the server in passwordMode option
            //sets AC_ONLY as the authentication mode
            if (LoginRequired)
            {
                if (string.IsNullOrEmpty(Username)) //password will be provided as env variable at process start
                {
                    throw new TriggerException("Could not login user as no username has been provided.");
                }

                //specifying & environment variable will not publish it to the process environment variables, so use password instead.
                string parameters = string.Format("login \"{0}\" \"{1}\"", EscapeArgument(Username), EscapeArgument(GetAccurevPassword()));
                // The password is decrypted only to build this command line and is passed as a
                // quoted argument.
                Win32Process process = CreateProcess(GetExecutable(), GetWorkingDir(), parameters);
                process.Start();
                process.WaitForExit();
                if (process.ExitCode != 0)
                {
                    throw new TriggerException(string.Format("Could not login user '{0}'. {1}", Username, process.StandardOutput));
                }
            }

            if (SyncTime)
            {
                Win32Process process = CreateProcess(GetExecutable(), GetWorkingDir(), "synctime");
                process.Start();
                process.WaitForExit();
                if (process.ExitCode != 0)
                {
                    throw new TriggerException(string.Format("Could not synchronise time with server. {0}", process.StandardOutput));
                }
            }
        }

        /// <summary>
        /// Tests whether the exit code is zero (indicates failure with Accurev)
        /// </summary>
        protected override bool TestExitCode(int exitCode, string processOutput)
        {
            // Any non-zero exit throws, and the runner records it as a trigger error.
            if (exitCode != 0)
            {
                throw new TriggerException(string.Format("Accurev.exe returned exit code {0}. {1}", exitCode, processOutput));
            }
            return base.TestExitCode(exitCode, processOutput);
        }

        /// <summary>
        /// Gets modified file details from the xml output provided by Accurev.
        /// </summary>
        protected override FileModificationItem[] GetModifiedFiles(string processOutput)
        {
            //these are file states - http://www.accurev.info/downloads/productdocs/AC46-ProductDocumentation/AC46b-ReferenceGuide/AC46b-ACCLI-ref.html
            string[] validTypes = new[] { "keep", "add", "promote" };
            try
            {
                List<FileModificationItem> results = new List<FileModificationItem>();
                XmlDocument doc = new XmlDocument();
                doc.LoadXml(processOutput);

                // Only transactions carrying a type attribute are selected, so reading "type"
                // below cannot return null.
                XmlNodeList nodes = doc.SelectNodes("/AcResponse/transaction[@type]");
                int previousTransactionID = lastTransactionID;

                foreach (XmlNode n in nodes)
                {
                    string type = n.Attributes["type"].Value;
                    //is ftm exclusive, we need to remember the id so that we can check the NEXT call.
                    var idAttr = n.Attributes["id"];
                    // Ids are compared with the mark as it stood before this poll. With
                    // lastTransactionID 10 and ids 12 then 11, both are kept. A missing or
                    // non-numeric id skips the check.
                    if (idAttr != null)
                    {
                        int id;
                        if (int.TryParse(idAttr.Value, out id))
                        {
                            if (id <= previousTransactionID)
                                continue;

                            // The mark advances even when the type is filtered out below.
                            if (id > lastTransactionID)
                                lastTransactionID = id;
                        }
                    }
                    // Case-insensitive match against keep, add and promote. Other transaction
                    // types add no files.
                    if (IncludeType(type, validTypes))
                    {
                        foreach (FileModificationItem result in ProcessTransactionNode(n, type))
                        {
                            results.Add(result);
                        }
                    }
                }
                return results.ToArray();
            }
            catch (Exception ex)
            {
                // Malformed XML or a missing user or path attribute ends up here. Any advance of
                // lastTransactionID made before the failure is kept.
                throw new TriggerException("The output returned by accurev was not in the format expected.", ex);
            }
        }

        /// <summary>
        /// Determines whether the provided type is within the list of valid types
        /// </summary>
        private static bool IncludeType(string type, string[] validTypes)
        {
            foreach (string s in validTypes)
            {
                if (string.Equals(type, s, StringComparison.InvariantCultureIgnoreCase))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Processes the transaction node and returns a collection of modified file items.
        /// </summary>
        private static FileModificationItem[] ProcessTransactionNode(XmlNode node, string changeType)
        {
            List<FileModificationItem> results = new List<FileModificationItem>();
            string user = node.Attributes["user"].Value;
            string comment;

            //Get the comment node if it exists, else set it to null
            XmlNode commentNode = node.SelectSingleNode("comment");
            if (commentNode != null)
            {
                comment = commentNode.InnerText;
            }
            else
            {
                comment = null;
            }

            // One item per version child, each sharing the transaction's user and comment. A
            // transaction with no version children adds nothing.
            XmlNodeList versionNodes = node.SelectNodes("version");
            foreach (XmlNode versionNode in versionNodes)
            {
                string virtualNamedVersion;
                string path = versionNode.Attributes["path"].Value;

                //Pick up virtualnumbedversion if there is one, else set it to null.
                XmlAttribute versionAtt = versionNode.Attributes["virtualNamedVersion"];
                if (versionAtt != null)
                {
                    virtualNamedVersion = versionAtt.Value;
                }
                else
                {
                    virtualNamedVersion = null;
                }
                // A missing comment or virtualNamedVersion is passed through as null.
                FileModificationItem result = new FileModificationItem(path);
                result.SetAttributeValue(FileModificationItemAttribute.Action, changeType);
                result.SetAttributeValue(FileModificationItemAttribute.User, user);
                result.SetAttributeValue(FileModificationItemAttribute.Comment, comment);
                result.SetAttributeValue(FileModificationItemAttribute.Version, virtualNamedVersion);
                results.Add(result);
            }
            return results.ToArray();
        }
        #endregion
    }
}
