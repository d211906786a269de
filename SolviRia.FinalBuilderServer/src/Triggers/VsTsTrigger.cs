using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Xml;
using SolviRia.FinalBuilderServer.Management;
using SolviRia.FinalBuilderServer.ServerAPI;
using SolviRia.FinalBuilderServer.Triggers.Output;

namespace SolviRia.FinalBuilderServer.Triggers
{
    /// <summary>
    /// Implements a trigger that monitors changes in a Team System Version Control repository.
    /// </summary>
    [Serializable]
    [DisplayName("Visual Studio Team System Trigger")]
    [ControlPath("./TriggerControls/ucVsTsTrigger.ascx")]
    public class VsTsTrigger : BaseVersionControlTrigger
    {
        /// <summary>
        /// Resolved through GetFullPath, next to the executing assembly.
        /// </summary>
        private const string cStubExe = "FinalBuilderServer.TeamFoundation.exe";

        /// <summary>
        /// Set by TestExitCode and read by GetModifiedFiles, so the exit code must be tested before
        /// the output is parsed.
        /// </summary>
        private bool _foundChanges;

        /// <summary>
        /// Gets or sets the name of the Team System Version Control server.
        /// </summary>
        public string ServerName { get; set; }

        /// <summary>
        /// Gets or sets the username used to connect to the version control server.
        /// </summary>
        /// <value>The username.</value>
        public string Username { get; set; }

        /// <summary>
        /// Token holds the encrypted password. It is decrypted only while the command line is being
        /// built.
        /// </summary>
        private string GetPassword()
        {
            return EncryptionHelper.DecryptPlainString(Token);
        }

        /// <summary>
        /// Sets the password of the Team System Version Control user.
        /// </summary>
        /// <param name="value">The new password</param>
        public void SetPassword(string value)
        {
            Token = EncryptionHelper.EncryptString(value);
        }

        public string Token { get; set; }

        /// <summary>
        /// Gets or sets the source control path of Team System project or folder
        /// </summary>
        /// <remarks>The source control path is specified as <c>$/TeamProject/Path</c>.</remarks>
        public string SourceControlPath { get; set; }


        /// <summary>
        /// Gets or sets a value indicating whether to monitor changes in the folder and all it's sub-folders.
        /// </summary>
        /// <value><c>true</c> if [include subfolders] changes should be included; otherwise, <c>false</c>.</value>
        public bool Recursive { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether to get latest versions of the files in the Team System
        /// Version Control folder.
        /// </summary>
        /// <value><c>true</c> if get latest; otherwise, <c>false</c>.</value>
        public bool GetLatest { get; set; }

        /// <summary>
        /// Gets or sets the workspace in case files in the version control server folder must be synchronized.
        /// </summary>
        /// <value>The workspace.</value>
        public string Workspace { get; set; }

        #region Trigger Overrides

        protected override string GetAutomaticDescription(ProjectCollection projects)
        {
            return string.Format("Monitoring \"{1}\" on {0}", ServerName, SourceControlPath);
        }

        /// <summary>
        /// Helper exit codes: 0 means no changes, 1 means changes with XML in the output, 2 means
        /// an error whose text is the output, and anything else is unknown. The method always
        /// returns false; the outcome is kept in _foundChanges.
        /// </summary>
        protected override bool TestExitCode(int exitCode, string processOutput)
        {
            switch (exitCode)
            {
                case 0:
                    _foundChanges = false;
                    break;
                case 1:
                    _foundChanges = true;
                    break;
                case 2:
                    throw new TriggerException(processOutput);
                default:
                    throw new TriggerException(
                        string.Format(
                            "An unknown error (exit code {0}) occured running the Team System stub application.",
                            exitCode),
                        new TriggerException(processOutput));
            }
            return false;
        }

        protected override void BeforeTest()
        {
            base.BeforeTest();
            SetConcurrencyLock(ServerName);
        }

        #endregion

        #region Private Methods

        private static string GetFullPath(string localFile)
        {
            string location = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
            return Path.Combine(location, localFile);
        }

        #region Overrides of BaseVersionControlTrigger

        protected override string GetExecutable()
        {
            string result = GetFullPath(cStubExe);
            if (!File.Exists(result))
                throw new TriggerException(
                    "Could not find the Team System Version Control access stub installed by FinalBuilder Server." +
                    " You may need to reinstall FinalBuilder Server.");
            return result;
        }

        /// <summary>
        /// Replaces embedded double quotes with single quotes so a value stays one argument: a"b
        /// becomes "a'b".
        /// </summary>
        private static string QuoteString(string arg)
        {
            return string.Format("\"{0}\"", arg.Replace('"', '\''));
        }

        /// <summary>
        /// Arguments are positional and the helper must read them in this order: server, path,
        /// comparison time as DateTime.ToBinary, Recursive, and GetLatest as True/False. The
        /// workspace follows only when GetLatest is set; username and password follow only when
        /// Username is non-empty.
        /// </summary>
        protected override string GetArguments()
        {
            return string.Format(
                "{0} {1} {2} {3} {4}{5}{6}{7}",
                QuoteString(ServerName),
                QuoteString(SourceControlPath),
                GetComparisonDateTime().ToBinary(),
                Recursive,
                GetLatest,
                GetLatest ? " " + QuoteString(Workspace) : string.Empty,
                !string.IsNullOrEmpty(Username) ? " " + QuoteString(Username) : string.Empty,
                !string.IsNullOrEmpty(Username) ? " " + QuoteString(GetPassword()) : string.Empty);
        }

        protected override FileModificationItem[] GetModifiedFiles(string processOutput)
        {
            var result = new List<FileModificationItem>();

            // When no changes were found, the output is not parsed and an empty array is returned.
            if (_foundChanges)
            {
                var xml = new XmlDocument();
                // A null XmlResolver stops external DTDs and entities from being fetched while
                // loading.
                xml.XmlResolver = null;
                xml.LoadXml(processOutput);

                foreach (XmlElement changeNode in xml.SelectNodes("/changes/change"))
                {
                    string user = changeNode.Attributes["user"].Value;
                    string version = changeNode.Attributes["version"].Value;
                    string comment = changeNode.SelectSingleNode("comment").InnerText;

                    foreach (XmlElement fileNode in changeNode.SelectNodes("files/file"))
                    {
                        var item = new FileModificationItem(fileNode.InnerText);
                        item.SetAttributeValue(FileModificationItemAttribute.Comment, comment);
                        item.SetAttributeValue(FileModificationItemAttribute.User, user);
                        item.SetAttributeValue(FileModificationItemAttribute.Version, version);
                        item.SetAttributeValue(FileModificationItemAttribute.Action, fileNode.Attributes["action"].Value);
                        result.Add(item);
                    }
                }
            }

            return result.ToArray();
        }

        #endregion

        #endregion
    }
}
