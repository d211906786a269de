using System;
using System.Collections.Generic;
using System.Text;
using System.Xml;
using System.Xml.Serialization;
using SolviRia.FinalBuilderServer.Management;
using SolviRia.FinalBuilderServer.ProcessRunner;
using SolviRia.FinalBuilderServer.ServerAPI;
using SolviRia.FinalBuilderServer.Triggers;
using SolviRia.FinalBuilderServer.Triggers.Output;

namespace SolviRia.FinalBuilderServer.Build.Triggers
{
    /// <summary>
    /// This class provides triggering capability when the Bazaar distributed
    /// version control system is used.
    /// </summary>
    [Serializable]
    [ControlPath("./TriggerControls/ucBazaarTrigger.ascx")]
    [DisplayName("Bazaar Trigger")]
    public class BazaarTrigger : BaseVersionControlTrigger
    {
        public BazaarTrigger()
        {
            // After firing, the local copy is optionally pulled.
            OnTriggered += BazaarTrigger_OnTriggered;
        }

        #region Properties

        private string _bazaarRepository;

        /// <summary>
        /// This property represents the URL of the Bazaar remote top
        /// level directory containing the BZR data files.
        /// </summary>
        /// <seealso cref="string.TrimEnd(params System.Char[] )"/>
        public string Repository
        {
            get { return this._bazaarRepository; }
            set
            {
                // we can be setting this to null/empty due to deserialization
                // of files without this recently added property
                if (string.IsNullOrEmpty(value))
                {
                    this._bazaarRepository = string.Empty;
                }
                else
                {
                    // Remove trailing slashes to avoid accidentally downloading the parent
                    this._bazaarRepository = value.TrimEnd('\\');
                }
            }
        }

        /// <summary>
        /// This property represents the path to the executable.
        /// It should not be null or the empty string.
        /// </summary>
        /// <remarks>
        /// To avoid PATH issues at runtime, this should point to a file.
        /// </remarks>
        public string ExecutablePath { get; set; }

        /// <summary>
        /// This property represents whether a local copy of the Bazaar repository
        /// is updated when this trigger is triggered.
        /// </summary>
        public bool IsUpdateOnTrigger { get; set; }

        /// <summary>
        /// This property represents the path to a local copy of the Bazaar
        /// repository.
        /// </summary>
        public string LocalRepository { get; set; }

        /// <summary>
        /// This property indicates whether this trigger will use a password
        /// to access the Bazaar repository.
        /// </summary>
        public bool IsUsePassword { get; set; }

        /// <summary>
        /// This property represents the password to be used to access the
        /// remote Bazaar repository.
        /// </summary>
        public string Password { get; set; }

        #endregion

        private void BazaarTrigger_OnTriggered(object sender, EventArgs e)
        {
            if (IsUpdateOnTrigger)
                UpdateLocalRepository();
        }

        protected override FileModificationItem[] GetModifiedFiles(string processOutput)
        {
            var items = new List<FileModificationItem>();

            try
            {
                // Gets std output - should contain the xml structure
                // of the modifications
                string rawXml;

                // Check for error, it is possible that there is no error and only a message mentioning no changes.
                if (processOutput.StartsWith("bzr: ERROR"))
                {
                    // An output starting with a bzr error yields no items, so the trigger does not
                    // fire instead of throwing.
                    return items.ToArray();
                }
                else
                {
                    rawXml = processOutput;
                }

                var xml = new XmlDocument();
                // Any output that is not XML ends in the TriggerException below.
                xml.LoadXml(rawXml);

                string rev;
                string commitComment = string.Empty;
                string committer;
                string fileName;
                string action;

                XmlNodeList logs = xml.SelectNodes("/logs/log");

                foreach (XmlNode log in logs)
                {
                    // The comment is reset per log entry so that one entry's message never carries
                    // into the next.
                    commitComment = string.Empty;

                    if (log.SelectSingleNode("revno") != null)
                        rev = log.SelectSingleNode("revno").InnerText;
                    else
                        rev = string.Empty;

                    if (log.SelectSingleNode("committer") != null)
                        committer = log.SelectSingleNode("committer").InnerText;
                    else
                        committer = string.Empty;

                    if (log.SelectSingleNode("message") != null)
                    {
                        commitComment = log.SelectSingleNode("message").InnerText;
                        // Angle brackets in the commit message are escaped.
                        commitComment = commitComment.Replace("<", "&lt;");
                        commitComment = commitComment.Replace(">", "&gt;");
                    }

                    // Files under any element beneath affected-files are collected. The parent
                    // element's name becomes the action, capitalised, so "modified" becomes
                    // "Modified".
                    XmlNodeList xnlFileData = log.SelectNodes("affected-files//file");

                    foreach (XmlNode xn in xnlFileData)
                    {
                        fileName = xn.InnerText;
                        action = xn.ParentNode.LocalName;
                        action = action.Substring(0, 1).ToUpper() + action.Substring(1);

                        FileModificationItem item = new FileModificationItem(fileName);
                        // An item equal to one already collected is skipped, so the details from
                        // the first log entry that lists a file are the ones kept.
                        if (!items.Contains(item))
                        {
                            item.SetAttributeValue(FileModificationItemAttribute.Action, action);
                            item.SetAttributeValue(FileModificationItemAttribute.Comment, commitComment);
                            item.SetAttributeValue(FileModificationItemAttribute.User, committer);
                            item.SetAttributeValue(FileModificationItemAttribute.Version, rev);
                            items.Add(item);
                        }
                    }
                }
            }
            catch (Exception e)
            {
                throw new TriggerException("The output from Bazaar was not in the format expected.", e);
            }

            return items.ToArray();
        }

        protected override string GetExecutable()
        {
            return ExecutablePath;
        }

        protected override string GetArguments()
        {
            var args = new StringBuilder();

            // The range "date:<time>.." is open-ended, covering changes from the comparison time
            // onward. The time is written as yyyy-MM-dd,HH:mm:ss.
            var timeSinceCheck = string.Format("{0:yyyy-MM-dd,HH:mm:ss}", GetComparisonDateTime());

            /* Bazaar command line arguments:
             * 
             * log
             * <repository>
             * --xml
             * -v
             * -r date:<time of last check>..
             */

            args.Append("log ");
            // The repository is quoted so paths with spaces stay one argument.
            args.AppendFormat("\"{0}\" ", RepositoryString());
            args.Append("--xml ");
            args.Append("-v ");
            // This request the log not resolving the ancestry - this will mean that 
            // it queries only the current branch (not merged branches) but it should point
            // to the actual last modification
            args.AppendFormat("-r date:{0}.. ", timeSinceCheck);

            return args.ToString();
        }

        /// <summary>
        /// Overridden to provided a description for this trigger.
        /// </summary>
        protected override string GetAutomaticDescription(ProjectCollection projects)
        {
            return string.Format("Monitor the '{0}' repository for changes.", Repository);
        }

        #region Password Management (Triggers)

        /// <summary>
        /// Saves an <i>encrypted</i> password for later use accessing the remote Bazaar
        /// repository.
        /// </summary>
        /// <param name="password">Password for remote repository access.</param>
        public void SetPassword(string password)
        {
            if (string.IsNullOrEmpty(password))
            {
                Password = string.Empty;
            }
            else
            {
                // Only the encrypted form is stored. GetPassword decrypts it when the URL is
                // built.
                Password = EncryptionHelper.EncryptString(password);
            }
        }

        /// <summary>
        /// Loads an <i>encrypted</i> password for use accessing the remote Bazaar
        /// repository.
        /// </summary>
        /// <returns>Password for remote repository access.</returns>
        private string GetPassword()
        {
            if (string.IsNullOrEmpty(Password))
            {
                return string.Empty;
            }
            else
            {
                return EncryptionHelper.DecryptPlainString(Password);
            }
        }

        #endregion

        private void UpdateLocalRepository()
        {
            var args = new StringBuilder();

            args.Append("pull ");
            // This pulls from the repository into the local copy named by -d.
            args.AppendFormat("\"{0}\" -d \"{1}\"", RepositoryString(), LocalRepository);
            Win32Process process = CreateProcess(GetExecutable(), GetWorkingDir(), args.ToString());

            // This waits with no timeout, inside the OnTriggered handler.
            process.Start();
            process.WaitForExit();

            if (process.ExitCode != 0)
            {
                // Both streams go into the message when both have text. Otherwise whichever one is
                // non-empty is used.
                if (!string.IsNullOrEmpty(process.StandardOutput) && !string.IsNullOrEmpty(process.StandardError))
                {
                    throw new TriggerException(string.Format("Unable to update local repository '{0}'. {1} {2}",
                                                    LocalRepository, process.StandardOutput, process.StandardError));
                }
                else
                {
                    throw new TriggerException(string.Format("Unable to update local repository '{0}'. {1}",
                                                                LocalRepository, (!string.IsNullOrEmpty(process.StandardOutput) ? process.StandardOutput : process.StandardError)));
                }
            }
        }

        private string RepositoryString()
        {
            //Insert password into string if necessary
            if (IsUsePassword && Repository.Contains("://"))
                return Repository.Insert(Repository.IndexOf('@'), string.Format(":{0}", GetPassword()));
            else
                return Repository;
        }
    }
}
