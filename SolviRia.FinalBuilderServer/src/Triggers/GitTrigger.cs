/*
 * Detects new commits in a local Git repository and turns them into file modification items. When
 * UpdateFromRemoteRepo is set, BeforeTest first runs a pull so that pulled commits show up in the
 * log. GetArguments builds a git log command from the comparison time whose pretty format writes
 * each commit as an XML-like header followed by name-status lines. GetModifiedFiles wraps that
 * output in a root element, escapes the comment attributes, and reads one item per changed file.
 * GetExecutable and GetWorkingDir supply the git.exe path and repository folder used by every
 * process, and the OnTriggered handler runs the log command again when the trigger fires.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Xml;
using System.IO;
using SolviRia.FinalBuilderServer.ProcessRunner;
using SmartAssembly.Attributes;
using SolviRia.FinalBuilderServer.ServerAPI;
using SolviRia.FinalBuilderServer.Triggers;
using SolviRia.FinalBuilderServer.Triggers.Output;
using System.Text.RegularExpressions;

namespace SolviRia.FinalBuilderServer.Triggers
{
    [DisplayName("Git Trigger")]
    [ControlPath("./TriggerControls/ucGitTrigger.ascx")]
    [Serializable]
    public class GitTrigger : BaseVersionControlTrigger
    {
        /// <summary>
        /// The format string for the git log output
        /// </summary>
        const string _formatString = @"</change>%n<change user=\""%an\"" comment=\""%s\""";

        ///<summary>
        ///Path of the git executable relative to the installation directory
        ///</summary>
        const string _gitExe = @"\bin\git.exe";
        /// <summary>
        /// Kept without trailing backslashes so that joining it with _gitExe or "\bin" never
        /// doubles the separator.
        /// </summary>
        private string _installDirectory;

        /// <summary>
        /// Path to the repository
        /// </summary>
        public string LocalRepository { get; set; }

        /// <summary>
        /// Repo name or remote url
        /// </summary>
        public string RemoteRepository { get; set; }

        /// <summary>
        /// Remote branch name
        /// </summary>
        public string RemoteBranch { get; set; }

        /// <summary>
        /// Show long and short hashes
        /// </summary>
        public bool ShowLongCommitHash { get; set; }

        /// <summary>
        /// Should we update from the remote repo?
        /// </summary>
        public bool UpdateFromRemoteRepo { get; set; }

        /// <summary>
        /// Git installation directory (e.g. 'C:\Program Files (x86)\Git')
        /// </summary>
        public string InstallDirectory 
        {
            get
            {
                return _installDirectory;
            }
            set
            {
                // For example "C:\Git\" is stored as "C:\Git". A null value is not accepted,
                // because TrimEnd is called on it directly.
                _installDirectory = value.TrimEnd(new char[] { '\\' });
            }
        }

        public GitTrigger()
        {
            OnTriggered += GitTrigger_OnTriggered;
        }

        /// <summary>
        /// Quote a value so it is passed as a single command line argument
        /// </summary>
        private static string QuoteArgument(string value)
        {
            if (string.IsNullOrEmpty(value))
                return value;
            // Backslashes directly before a quote are doubled and the quote is escaped, so a\"b
            // becomes a\\\"b.
            string escaped = Regex.Replace(value, @"(\\*)""", @"$1$1\""");
            // Trailing backslashes are doubled so they do not escape the closing quote; C:\dir\
            // becomes "C:\dir\\". Null or empty input is returned unquoted.
            escaped = Regex.Replace(escaped, @"(\\+)$", "$1$1");
            return "\"" + escaped + "\"";
        }

        /// <summary>
        /// Update repository before log command
        /// </summary>
        private void UpdateRepo()
        {
            string arguments = string.Format(@"pull {0} {1}", QuoteArgument(RemoteRepository), QuoteArgument(RemoteBranch));
            var process = CreateProcess(GetExecutable(), GetWorkingDir(), arguments);

            // Puts Git's own bin, mingw and cmd folders on the path of the pull process before it
            // starts.
            AddExtraEnvironmentVariables(process.SetEnvironmentVariables);
            process.Start();
            process.WaitForExit();
            if (process.ExitCode != 0)
            {
                //Handle output for error
                if (!string.IsNullOrEmpty(process.StandardError))
                    throw new TriggerException(string.Format("Could not update respository {0} from {1}. {2} : {3} {4}", LocalRepository, RemoteRepository, process.ExitCode, process.StandardOutput, process.StandardError));
                else
                    throw new TriggerException(string.Format("Could not update respository {0} from {1}. {2} : {3} ", LocalRepository, RemoteRepository, process.ExitCode, process.StandardOutput));
            }
        }

        /// <summary>
        /// Escape XML special characters inside the comment attributes
        /// </summary>
        /// <param name="processOutput"></param>
        private static string EscapeXml(string processOutput)
        {
            if (!string.IsNullOrEmpty(processOutput))
            {
                // Lazily captures everything between comment=" and the next quote that is followed
                // by whitespace and version. This still works when the subject itself contains
                // quotes.
                var regex = new Regex(@"comment=""(?<commentString>.*?)""\sversion", RegexOptions.CultureInvariant);
                var matches = regex.Matches(processOutput);

                foreach (Match m in matches)
                {
                    String originalCommentString = String.Empty;
                    String escapedCommentString = String.Empty;

                    if (!string.IsNullOrEmpty(m.Groups["commentString"].Value))
                    {
                        originalCommentString = m.Groups["commentString"].Value;
                        escapedCommentString = originalCommentString;

                        //Escape control characters
                        escapedCommentString = escapedCommentString.Replace("&", "&amp;");
                        escapedCommentString = escapedCommentString.Replace("<", "&lt;");
                        escapedCommentString = escapedCommentString.Replace(">", "&gt;");
                        escapedCommentString = escapedCommentString.Replace("'", "&apos;");
                        escapedCommentString = escapedCommentString.Replace("\"", "&quot;");

                        // Swaps the raw text for its escaped form wherever it occurs in the
                        // output. For example, Fix "a" & b becomes Fix &quot;a&quot; &amp; b.
                        processOutput = processOutput.Replace(originalCommentString, escapedCommentString);
                    }

                }
            }
            else
            {
                processOutput = string.Empty;
            }

            return processOutput;
        }

        /// <summary>
        /// Run the log command when the trigger fires
        /// </summary>
        public void GitTrigger_OnTriggered(object sender, EventArgs e)
        {
            // Uses the same trigger process as the version check, and throws if git exits with a
            // non-zero code.
            Win32Process process = CreateTriggerProcess();
            process.Start();
            process.WaitForExit();
            if (process.ExitCode != 0)
                throw new TriggerException(string.Format("Could not run the log command in respository {0}. {1} : {2} ", LocalRepository, process.ExitCode, process.StandardOutput));
        }


        /// <summary>
        /// The pull runs before the log command, so the log also lists the pulled commits.
        /// </summary>
        protected override void BeforeTest()
        {
            // The base preparation runs before the optional pull.
            base.BeforeTest();
            if (UpdateFromRemoteRepo)
                UpdateRepo();
        }

        protected override FileModificationItem[] GetModifiedFiles(string processOutput)
        {
            List<FileModificationItem> items = new List<FileModificationItem>();

            // The leading change tag is closed by the first commit's closing tag, and each commit
            // header opens an element that the next commit, or the wrapper's closing tag, closes.
            // As a result, the first element is empty and has no attributes.
            string outputWrap = string.Format("<?xml version=\"1.0\"?><changes><change>{0}</change></changes>", processOutput);
            outputWrap = EscapeXml(outputWrap);

            XmlDocument doc = new XmlDocument();
            doc.LoadXml(outputWrap);

            XmlNodeList changes = doc.SelectNodes(@"changes/change");

            foreach (XmlNode n in changes)
            {
                // Skips the empty leading element, and any commit that listed no files.
                if (!string.IsNullOrEmpty(n.InnerText))
                {
                    // Each non-blank line is one name-status entry. Trimming removes any carriage
                    // return left after splitting on '\n'.
                    string[] modifiedfiles = n.InnerText.Split('\n');
                    foreach (string modifiedfile in modifiedfiles)
                    {
                        if (!string.IsNullOrEmpty(modifiedfile.Trim()))
                        {
                            //Change Action type
                            string[] fileAttributes = modifiedfile.Split('\t');
                            string action = fileAttributes[0].Trim();
                            string filename = fileAttributes[1].Trim();
                            // XmlDocument has already decoded the entities added by EscapeXml, so
                            // angle brackets are escaped again in the stored comment.
                            string commentText = n.Attributes["comment"].Value.Trim();

                            //Escape control characters
                            commentText = commentText.Replace("<", "&lt;");
                            commentText = commentText.Replace(">", "&gt;");

                            //Give readable action
                            //https://www.kernel.org/pub/software/scm/git/docs/git-whatchanged.html
                            switch (action)
                            {
                                case "A":
                                    action = "Added";
                                    break;
                                case "M":
                                    action = "Modified";
                                    break;
                                case "D":
                                    action = "Deleted";
                                    break;
                                case "R":
                                    action = "Renamed";
                                    break;
                                case "C":
                                    action = "Copied";
                                    break;
                            }

                            FileModificationItem item = new FileModificationItem(filename);
                            item.SetAttributeValue(FileModificationItemAttribute.Action, action);
                            item.SetAttributeValue(FileModificationItemAttribute.User, n.Attributes["user"].Value.Trim());
                            item.SetAttributeValue(FileModificationItemAttribute.Version, n.Attributes["version"].Value.Trim());
                            item.SetAttributeValue(FileModificationItemAttribute.Comment, commentText);
                            items.Add(item);
                        }
                    }
                }
            }
            return items.ToArray();
        }

        protected override string GetExecutable()
        {
            // With InstallDirectory "C:\Git", this gives "C:\Git\bin\git.exe".
            string gitExecutable = InstallDirectory + _gitExe;
            if (string.IsNullOrEmpty(InstallDirectory))
                throw new TriggerException("Git executable path was not specified");
            if (!File.Exists(gitExecutable))
                throw new TriggerException("The Git executable path specified does not exist");

            return gitExecutable;
        }

        protected override string GetArguments()
        {
            DateTime comparisonTime = GetComparisonDateTime();

            StringBuilder buff = new StringBuilder();
            buff.AppendFormat(@"log", comparisonTime.ToUniversalTime().ToString("R"));
            // The comparison time is passed in UTC using the "R" (RFC 1123) pattern, so git
            // receives an unambiguous GMT timestamp.
            buff.AppendFormat(@" --since=""{0}""", comparisonTime.ToUniversalTime().ToString("R"));
            buff.Append(@" --name-status");

            // %H gives the full commit hash and %h the abbreviated one. The string also closes the
            // opening change tag begun in _formatString.
            string commitHash = ShowLongCommitHash ? @" version=\""%H\"">" : @" version=\""%h\"">";
            buff.AppendFormat(@" --pretty=format:""{0}{1}""", _formatString, commitHash);
            return buff.ToString();

        }

        protected override string GetAutomaticDescription(ProjectCollection projects)
        {
            return string.Format("Monitor repository {0}", LocalRepository);
        }

        /// <summary>
        /// Both the update and log processes run here, so the repository folder must exist before
        /// any git command is started.
        /// </summary>
        protected override string GetWorkingDir()
        {
            if (string.IsNullOrEmpty(LocalRepository))
                throw new TriggerException("No repository has been specified");
            if (!Directory.Exists(LocalRepository))
                throw new TriggerException("The repository location specified does not exist");
            return LocalRepository;
        }

        protected override void AddExtraEnvironmentVariables(Dictionary<string, string> variables)
        {
            // The current process path is extended rather than replaced, so the existing tools
            // remain reachable.
            StringBuilder paths = new StringBuilder(Environment.GetEnvironmentVariable("path"));
            paths.AppendFormat(@";{0}\bin", InstallDirectory);
            paths.AppendFormat(@";{0}\mingw\bin", InstallDirectory);
            paths.AppendFormat(@";{0}\cmd", InstallDirectory, @";");
            // Dictionary.Add throws if the caller has already supplied a "path" or "HOME" key.
            variables.Add("path", paths.ToString());
            variables.Add("HOME", "%USERPROFILE%");
        }

        public override object Clone()
        {
            GitTrigger obj = (GitTrigger)base.Clone();
            // The copy's OnTriggered handler is moved from the original object's handler to the
            // copy's own.
            obj.OnTriggered -= GitTrigger_OnTriggered;
            // Binding to the copy's own method makes the handler read the copy's LocalRepository
            // and InstallDirectory rather than the original's.
            obj.OnTriggered += obj.GitTrigger_OnTriggered;
            return obj;
        }

        protected override bool TestExitCode(int exitCode, string processOutput)
        {
            // Any non-zero exit from git fails the check and reports the output. Only exit code
            // zero is passed on to the base test.
            if (exitCode != 0)
                
                throw new TriggerException(string.Format("Git.exe returned with exit code {0}. {1}", exitCode, processOutput));
            
            return base.TestExitCode(exitCode, processOutput);
        }
    }
}
