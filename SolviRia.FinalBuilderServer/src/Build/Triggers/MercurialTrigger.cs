using System;
using System.Collections.Generic;
using System.Text;
using System.IO;
using System.Xml;
using System.Text.RegularExpressions;
using SolviRia.FinalBuilderServer.ProcessRunner;
using SmartAssembly.Attributes;
using SolviRia.FinalBuilderServer.ServerAPI;
using SolviRia.FinalBuilderServer.Triggers;
using SolviRia.FinalBuilderServer.Triggers.Output;
using SolviRia.FinalBuilderServer.Management;

namespace SolviRia.FinalBuilderServer.Build.Triggers
{
    [DisplayName("Mercurial Trigger")]
    [ControlPath("./TriggerControls/ucMercurialTrigger.ascx")]
    [Serializable]
    public class MercurialTrigger : BaseVersionControlTrigger
    {
        private string _mercurialRepository;
        /// <summary>
        /// Added to every hg command so that a prompt for credentials or input fails instead of
        /// blocking the trigger.
        /// </summary>
        private const string _nonInteractiveArg = "--noninteractive";

        /// <summary>
        /// Construct the MercurialTrigger.
        /// </summary>
        public MercurialTrigger()
        {
            OnTriggered += MercurialTrigger_OnTriggered;
        }

        /// <summary>
        /// The path to the repository to monitor
        /// This should be the root of the repository - there you should
        /// find a directory called '.hg'
        /// </summary>
        public string Repository
        {
            get
            {
                return _mercurialRepository;
            }
            set
            {
                // Null and empty are both stored as empty, so GetWorkingDir rejects either one the
                // same way.
                if(string.IsNullOrEmpty(value))
                {
                    _mercurialRepository = string.Empty;
                    return;
                }

                //Remove trailing slashes if present
                _mercurialRepository = value.TrimEnd(new char[] { '\\' });
            }
        }

        /// <summary>
        /// Path to the mercurial executable
        /// </summary>
        public string ExecutablePath { get; set; }
        /// <summary>
        /// Perform update on local repository before the trigger condition is tested
        /// </summary>
        public bool IsUpdateOnTrigger { get; set; }
        /// <summary>
        /// Perform interaction with remote repository before the trigger condition is tested
        /// </summary>
        public bool IsUpdateFromRemote { get; set; }
        /// <summary>
        /// Holds the remote repository connection string
        /// </summary>
        public string RemoteLocation { get; set; }

        /// <summary>
        /// Determines if https option and password is to be used
        /// </summary>
        public bool IsUseHttpsPassword { get; set; }

        /// <summary>
        /// The password encrypted
        /// </summary>
        public string HttpsPassword { get; set; }

        /// <summary>
        /// Determines whether to perform update of a remote branch
        /// </summary>
        public bool IsRemoteBranch { get; set; }

        /// <summary>
        /// Specifies the branch all commands will be executed against.
        /// </summary>
        public string RemoteBranch { get; set; }

        /// <summary>
        /// Indicates whether to perform update using the force option.
        /// </summary>
        public bool IsForceUpdate { get; set; }
        
        /// <summary>
        /// Check the UpdateOnTrigger value, if true then perform update.
        /// </summary>
        private void MercurialTrigger_OnTriggered(object sender, EventArgs e)
        {
            // Runs only when the trigger fires, so the local update happens after the change test,
            // not before it.
            if (IsUpdateOnTrigger)
                UpdateLocalRepository();
        }

        /// <summary>
        /// Quote a value so it is passed as a single command line argument
        /// </summary>
        private static string QuoteArgument(string value)
        {
            if (string.IsNullOrEmpty(value))
                return value;
            // Doubles any backslashes in front of a quote and then escapes the quote. For example
            // a"b becomes "a\"b".
            string escaped = Regex.Replace(value, @"(\\*)""", @"$1$1\""");
            // Trailing backslashes are doubled so the closing quote added below is not escaped.
            escaped = Regex.Replace(escaped, @"(\\+)$", "$1$1");
            return "\"" + escaped + "\"";
        }
         
        /// <summary>
        /// Returns the modification items gathered from the process output.
        /// </summary>
        /// <param name="processOutput">Result of the log command</param>
        protected override FileModificationItem[] GetModifiedFiles(string processOutput)
        {
            List<FileModificationItem> fileModifications = new List<FileModificationItem>();
            try
            {
                // Empty output means there were no changes, so an empty array is returned without
                // parsing.
                if (!String.IsNullOrEmpty(processOutput))
                {
                    XmlDocument doc = new XmlDocument();
                    doc.LoadXml(processOutput);
                    XmlNodeList logNodes = doc.SelectNodes("/log/logentry");

                    foreach (XmlNode node in logNodes)
                    {
                        string revision;
                        string author;
                        string comment = string.Empty;

                        if (node.Attributes["revision"] != null)
                            revision = node.Attributes["revision"].Value;
                        else
                            revision = string.Empty;

                        if (node.SelectSingleNode("author") != null)
                            author = node.SelectSingleNode("author").InnerText;
                        else
                            author = string.Empty;

                        if (node.SelectSingleNode("msg") != null)
                        {
                            comment = node.SelectSingleNode("msg").InnerText;

                            //Escape control characters
                            comment = comment.Replace("<", "&lt;");
                            comment = comment.Replace(">", "&gt;");
                        }

                        XmlNodeList modifiedItems = node.SelectNodes("paths/path");
                        foreach (XmlNode subNode in modifiedItems)
                        {
                            string path = subNode.InnerText;
                            // A path element with no action attribute throws here. The catch below
                            // reports this as unexpected output.
                            string actionType = subNode.Attributes["action"].Value;

                            string action = string.Empty;
                            if (!string.IsNullOrEmpty(actionType))
                            {
                                switch (actionType)
                                {
                                    case "A":
                                        action = "Added";
                                        break;
                                    case "M":
                                        action = "Modified";
                                        break;
                                    case "R":
                                        action = "Removed";
                                        break;
                                    default:
                                        action = string.Empty;
                                        break;
                                }
                            }
                            else
                            {
                                action = string.Empty;
                            }

                            FileModificationItem modifiedFile = new FileModificationItem(path);
                            // Equality uses both the name and the Version attribute. Because
                            // Version has not been set yet at this point, a file listed in several
                            // entries is kept only once, with the attributes of the first entry
                            // that lists it.
                            if (!fileModifications.Contains(modifiedFile))
                            {
                                modifiedFile.SetAttributeValue(FileModificationItemAttribute.Action, action);
                                modifiedFile.SetAttributeValue(FileModificationItemAttribute.Comment, comment);
                                modifiedFile.SetAttributeValue(FileModificationItemAttribute.User, author);
                                modifiedFile.SetAttributeValue(FileModificationItemAttribute.Version, revision);
                                fileModifications.Add(modifiedFile);
                            }
                        }
                    }
                }
                return fileModifications.ToArray();
            }
            catch (Exception ex)
            {
                // Every parse failure, including a null reference for a missing attribute, is
                // wrapped together with the raw output.
                throw new TriggerException("The output from Mercurial was not in the format expected: \n" + processOutput, ex);
            }
        }

        /// <summary>
        /// Return the path to the Mercurial executable
        /// </summary>
        protected override string GetExecutable()
        {
            if (string.IsNullOrEmpty(ExecutablePath))
                throw new TriggerException("No path has been specified for the mercurial executable.");
            if (!File.Exists(ExecutablePath))
                throw new TriggerException(string.Format("The path '{0}' to the mecurial executable is not valid.", ExecutablePath));

            return ExecutablePath;
        }

        protected override string GetWorkingDir()
        {
            if (string.IsNullOrEmpty(Repository))
                throw new TriggerException("No Repository value has been provided");
            return Repository;
        }


        protected override string GetArguments()
        {
            StringBuilder buff = new StringBuilder();

            // Uses local time with no offset, unlike the Git trigger, which uses UTC.
            string datestring = String.Format("{0:yyyy-MM-dd HH:mm:ss}", GetComparisonDateTime());

            // GetWorkingDir already requires Repository, so -R repeats the same directory in the
            // arguments.
            if (!string.IsNullOrEmpty(Repository))
                buff.AppendFormat("-R \"{0}\" ", Repository);

            buff.Append("log ");
            buff.Append("-v ");
            // The leading '>' asks hg for changesets dated after the comparison time.
            buff.AppendFormat("--date \">{0}\" ", datestring);
            buff.Append("--style=xml ");
            buff.Append(_nonInteractiveArg);
            return buff.ToString();
        }

        // Gets the default description 
        protected override string GetAutomaticDescription(ProjectCollection projects)
        {
            return string.Format("Monitor the '{0}' repository for changes.", Repository);
        }

        /// <summary>
        /// Performs remote connection before calling <see cref="BaseVersionControlTrigger.TestForTrigger"/> to determine whether trigger condition is true.
        /// </summary>
        protected override void BeforeTest()
        {
            // The base check runs first. The remote check runs only when enabled and throws if
            // RemoteLocation is empty.
            base.BeforeTest();

            if (IsUpdateFromRemote)
                CheckForChanges();
        }

        /// <summary>
        /// Sets the HttpsPassword encrypting the password parameter to be stored.
        /// </summary>
        /// <param name="password"></param>
        public void SetHttpsPassword(string password)
        {
            if (string.IsNullOrEmpty(password))
            {
                HttpsPassword = string.Empty;
                return;
            }

            // Only the encrypted form is stored. An empty password clears the stored value.
            HttpsPassword = EncryptionHelper.EncryptString(password);
        }

        /// <summary>
        /// Decrypt the HttpsPassword and return plain text.
        /// </summary>
        private string GetHttpsPassword()
        {
            if (string.IsNullOrEmpty(HttpsPassword))
                return string.Empty;

            return EncryptionHelper.DecryptPlainString(HttpsPassword);
        }

        /// <summary>
        /// Pulls the remote repository and searches the 'revision'  value in the 'log' element. 
        /// <example>
        /// <log>
        ///  <logentry revision="33765:1e57735f7c8b">
        ///   <author>author</author>
        ///   <date>2004-04-30T19:37:02.000000Z</date>
        ///     <paths>
        ///         <path action="A">README</path>
        ///     </paths>
        ///   <msg xml:space="preserve">README: added basic info and links</msg>
        ///  </logentry>
        /// </log>
        /// </example>
        /// </summary>
        private void CheckForChanges()
        {
            if (!string.IsNullOrEmpty(RemoteLocation))
            {
                // When the HTTPS option is on, the password is placed into the URL and then passed
                // as an argument to hg.
                string repoLocation = IsUseHttpsPassword ? GetHttpsString() : RemoteLocation;

                StringBuilder buff = new StringBuilder();
                buff.AppendFormat("incoming {0} ", QuoteArgument(repoLocation));

                if (IsRemoteBranch && !string.IsNullOrEmpty(RemoteBranch))
                    buff.AppendFormat("--branch {0} ", QuoteArgument(RemoteBranch));

                if (IsForceUpdate)
                    buff.Append("--force ");

                // One incoming changeset is enough to know that there are changes, so the output
                // is limited to one.
                buff.Append("--limit=1 ");
                buff.Append("--style=xml ");
                buff.Append(_nonInteractiveArg);

                var process = CreateProcess(GetExecutable(), GetWorkingDir(), buff.ToString());
                process.Start();
                process.WaitForExit();
                // hg incoming exits with 1 when there is nothing incoming, so only exit codes
                // other than 0 and 1 are treated as failures.
                if (process.ExitCode != 0 && process.ExitCode != 1)
                {
                    if (!string.IsNullOrEmpty(process.StandardOutput) && !string.IsNullOrEmpty(process.StandardError))
                        throw new TriggerException(string.Format("Unable to get changes from '{0}'. {1} {2}", RemoteLocation, process.StandardOutput, process.StandardError));
                    else
                        throw new TriggerException(string.Format("Unable to get changes from '{0}'. {1}", RemoteLocation, !string.IsNullOrEmpty(process.StandardOutput) ? process.StandardOutput : process.StandardError));
                }
                // A <log> element in the XML output means at least one changeset is incoming, and
                // only then is a pull done.
                if (!string.IsNullOrEmpty(process.StandardOutput) && process.StandardOutput.Contains("<log>"))
                {
                    //There is changes
                    PullChanges();
                }
            }
            else
            {
                throw new TriggerException("The value for Remote location is empty.");
            }
        }

        /// <summary>
        /// Pulls from the remote repository and performs an update on the local repository with changes.
        /// </summary>
        private void PullChanges()
        {
            // An empty RemoteLocation makes this do nothing, while CheckForChanges throws for the
            // same case.
            if (!string.IsNullOrEmpty(RemoteLocation))
            {
                string repoLocation = IsUseHttpsPassword ? GetHttpsString() : RemoteLocation;

                StringBuilder buff = new StringBuilder();
                buff.AppendFormat("pull {0} ", QuoteArgument(repoLocation));

                if (IsRemoteBranch && !string.IsNullOrEmpty(RemoteBranch))
                    buff.AppendFormat("--branch {0} ", QuoteArgument(RemoteBranch));

                if (IsForceUpdate)
                    buff.Append("--force ");

                // --update also updates the working directory, so the log that follows sees the
                // pulled changesets.
                buff.Append("--update ");
                buff.Append(_nonInteractiveArg);

                var process = CreateProcess(GetExecutable(), GetWorkingDir(), buff.ToString());
                process.Start();
                process.WaitForExit();
                if (process.ExitCode != 0)
                {
                    throw new TriggerException(string.Format("Unable to pull from Remote Repository '{0}'. {1}", RemoteLocation, process.StandardOutput));
                }
            }
        }

        /// <summary>
        /// Returns the Repository location string with password embedded if IsUseHTTPSPassword is enabled.
        /// </summary>
        private string GetHttpsString()
        {   
            if (IsUseHttpsPassword && !string.IsNullOrEmpty(RemoteLocation))
            {
                string repoLocation = RemoteLocation;

                if (!string.IsNullOrEmpty(GetHttpsPassword()))
                {
                    if (repoLocation.StartsWith("https://", StringComparison.Ordinal) && repoLocation.IndexOf('@') > -1)
                    {
                        repoLocation = RemoteLocation.Insert(RemoteLocation.IndexOf('@'), string.Format(":{0}", GetHttpsPassword()));
                    }
                    else
                        throw new TriggerException(string.Format("The Remote Repository Connection string '{0}' is not a valid HTTPS url. Must be in the following format 'https://<username>@<host>/<username>/<repository>' to use HTTPS password option.", RemoteLocation));
                }
                else
                    throw new TriggerException(string.Format("The HTTPS password provided for '{0}' contains an empty value.", RemoteLocation));

                return repoLocation;
            }

            // Returns empty when the option is off or there is no location. The callers only call
            // this after both have been checked.
            return string.Empty;
        }


        /// <summary>
        /// Performs update on local repository
        /// </summary>
        private void UpdateLocalRepository()
        {
            StringBuilder buff = new StringBuilder();

            // No revision updates to the tip of the working directory's current branch.
            buff.Append("update ");
            buff.Append(_nonInteractiveArg);
            
            var process = CreateProcess(GetExecutable(), GetWorkingDir(), buff.ToString());
            process.Start();
            process.WaitForExit();
            if (process.ExitCode != 0)
            {
                if (!string.IsNullOrEmpty(process.StandardOutput) && !string.IsNullOrEmpty(process.StandardError))
                    throw new TriggerException(string.Format("Unable to update local repository '{0}'. {1} {2}", GetWorkingDir(), process.StandardOutput, process.StandardError));
                else
                    throw new TriggerException(string.Format("Unable to update local repository '{0}'. {1}", GetWorkingDir(), !string.IsNullOrEmpty(process.StandardOutput) ? process.StandardOutput : process.StandardError));
            }
        }

    }
}
