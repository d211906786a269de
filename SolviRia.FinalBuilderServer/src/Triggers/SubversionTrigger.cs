/*
 * Polls a Subversion repository or working copy by running svn log in XML form and turning each
 * new revision's changed paths into FileModificationItems. The base trigger class calls
 * GetExecutable, GetArguments and GetWorkingDir to launch the process, TestExitCode to judge it
 * and GetModifiedFiles to read its output. Revisions are filtered by the base comparison time and
 * by a queue of the last fifteen revision numbers seen, so an overlapping query does not report
 * the same revision twice. When the trigger fires with GetLatestAutomatically set, Triggered runs
 * svn update in the working folder.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using SolviRia.FinalBuilderServer.Triggers.Output;
using SolviRia.FinalBuilderServer.ServerAPI;
using System.Text.RegularExpressions;
using SolviRia.FinalBuilderServer.Build.Triggers;
using SolviRia.FinalBuilderServer.ProcessRunner;

namespace SolviRia.FinalBuilderServer.Triggers
{
    [Serializable]
    [ControlPath("./TriggerControls/ucSubversionTrigger.ascx")]
    [DisplayName("Subversion Trigger")]
    public class SubversionTrigger : BaseVersionControlTrigger
    {
        /// <summary>
        /// Each member becomes the URL scheme in GetSvnPath: its name in lower case, except SSH,
        /// which becomes svn+ssh.
        /// </summary>
        public enum SvnMethod
        {
            SVN,
            FILE,
            HTTP,
            HTTPS,
            SSH
        }

        string svnExecutable = "svn.exe";
        SvnMethod svnMethod;
        /// <summary>
        /// Revision numbers already reported, oldest first, capped at fifteen entries; Clone gives
        /// each copy its own queue.
        /// </summary>
        private Queue<int> _previousRevisions;

        public SubversionTrigger()
        {
            _previousRevisions = new Queue<int>();

            OnTriggered += new EventHandler( Triggered );
        }

        public string SvnExecutable
        {
            get { return svnExecutable; }
            set { svnExecutable = value; }
        }

        public SvnMethod Method
        {
            get { return svnMethod; }
            set { svnMethod = value; }
        }
        public string SvnPath { get; set; }
        public bool GetLatestAutomatically { get; set; }
        public string WorkingFolder { get; set; }
        public bool UseWorkingFolder { get; set; }
        public string Username { get; set; }
        /// <summary>
        /// Holds the password in encrypted form: SetSubversionPassword encrypts into it, and
        /// GetSubversionPassword decrypts it only when command-line options are built.
        /// </summary>
        public string Token { get; set; }
        private string GetSubversionPassword()
        {
            return Management.EncryptionHelper.DecryptPlainString(this.Token);
        }

        public void SetSubversionPassword(string value)
        {
            this.Token = Management.EncryptionHelper.EncryptString(value);
        }

        protected override string GetExecutable()
        {
            return svnExecutable;
        }

        private string GetSvnPath()
        {
            if ( UseWorkingFolder )
            {
                return ".";
            }
            string svnPath = ( svnMethod == SvnMethod.FILE ? SvnPath.Replace( '\\', '/' ) : SvnPath );
            string method = ( svnMethod == SvnMethod.SSH ? "svn+ssh" : svnMethod.ToString().ToLower() );
            return string.Format(@"""{0}://{1}""", method, EscapeArgument( svnPath ) );
        }

        /// <summary>
        /// Escapes text for a double-quoted Windows command-line argument. Backslashes just before
        /// a quote are doubled and the quote gets its own backslash, so a\"b becomes a\\\"b.
        /// Trailing backslashes are doubled so they cannot escape the closing quote, so C:\dir\
        /// becomes C:\dir\\. Null or empty input gives an empty string.
        /// </summary>
        private static string EscapeArgument( string value )
        {
            if ( string.IsNullOrEmpty( value ) )
            {
                return string.Empty;
            }
            string escaped = Regex.Replace( value, @"(\\*)""", @"$1$1\""" );
            return Regex.Replace( escaped, @"(\\+)$", "$1$1" );
        }

        protected override string GetAutomaticDescription( ProjectCollection projects )
        {
            // Strips the quotes that GetSvnPath adds, so the description shows the bare URL.
            return string.Format( "Monitor \"{0}\"", ( UseWorkingFolder ? WorkingFolder : GetSvnPath().Replace( "\"", string.Empty ) ) );
        }

        protected override string GetArguments()
        {
            // The doubled braces emit literal braces, giving svn's date revision form, such as -r
            // {yyyy-MM-ddTHH:mm:ssZ}:HEAD. When UseWorkingFolder is set no URL is passed, and svn
            // reads the working copy in the process's working directory.
            return string.Format( "log --verbose --xml {0} -r {{{1}}}:HEAD {2}", GetCommonSvnOptions(), FormatSvnDate(GetComparisonDateTime()), ( !UseWorkingFolder ? GetSvnPath() : string.Empty ) );
        }

        private static string FormatSvnDate(DateTime aDate)
        {
            // The "s" format gives yyyy-MM-ddTHH:mm:ss with no offset, so the time is converted to
            // UTC first and marked with Z.
            return aDate.ToUniversalTime().ToString("s") + "Z";
        }

        protected override string GetWorkingDir()
        {
            // With UseWorkingFolder set, the folder is returned even if it does not exist;
            // otherwise a missing folder gives an empty string.
            if ( Directory.Exists( WorkingFolder ) || UseWorkingFolder )
            {
                return WorkingFolder;
            }
            return string.Empty;
        }

        protected override bool TestExitCode( int exitCode, string processOutput )
        {
            if ( exitCode != 0 )
            {
                // If the output isn't XML, then its an error!
                string message = processOutput ?? string.Empty;
                // When svn started writing XML before failing, tags are removed so only readable
                // text remains. The pattern has no Singleline option, so on each line it removes
                // everything from the first < to the last >.
                if ( ( message.Length > 5 ) &&
                     ( message.Substring( 0, 5 ) == "<?xml" ) )
                {
                    message = Regex.Replace( message, "<.*>", "" ).Trim();
                }

                throw new TriggerException( "svn.exe failed with exit code " + exitCode,
                                            new TriggerException( message ) );
            }
            // A zero exit code returns false without inspecting the output.
            return false;
        }

        protected override FileModificationItem[] GetModifiedFiles(string processOutput)
        {
            XmlDocument document = new XmlDocument();
            // With no resolver, the log output cannot make the parser fetch external resources.
            document.XmlResolver = null;
            try
            {
                document.Load(new StringReader(processOutput));
            }
            catch (XmlException e)
            {
                throw new TriggerException("Svn.exe produced invalid XML output", e);
            }

            DateTime comparisonDateTime = GetComparisonDateTime();

            List<FileModificationItem> items = new List<FileModificationItem>();
            // The path has no leading slash, so it is evaluated from the document node and matches
            // logentry elements under the root log element.
            XmlNodeList logEntryNodes = document.SelectNodes("log/logentry");

            foreach (XmlNode logEntryNode in logEntryNodes)
            {
                // Defaults stand when an element is absent. An entry without a date keeps MinValue
                // and so fails the date check below, unless the comparison time is also MinValue.
                DateTime entryDate = DateTime.MinValue;
                int entryRevision = 0;
                string entryUser = string.Empty;
                string entryComment = string.Empty;

                try
                {
                    XmlNode nodeDate = logEntryNode.SelectSingleNode("date");
                    if (nodeDate != null)
                    {
                        entryDate = DateTime.Parse(nodeDate.InnerText);
                    }
                    // int.Parse on a null value throws ArgumentNullException, which the catch
                    // below turns into a TriggerException; a non-numeric value throws
                    // FormatException, which is not rewrapped.
                    entryRevision = int.Parse(logEntryNode.Attributes["revision"].Value);
                    XmlNode nodeAuthor = logEntryNode.SelectSingleNode("author");
                    if (nodeAuthor != null)
                    {
                        entryUser = nodeAuthor.InnerText;
                    }

                    XmlNode nodeMessage = logEntryNode.SelectSingleNode("msg");
                    if (nodeMessage != null)
                    {
                        entryComment = nodeMessage.InnerText;
                    }
                }
                catch (ArgumentNullException e)
                {
                    throw new TriggerException("Svn.exe output invalid logentry node.", e);
                }

                // An entry counts only if it falls at or after the comparison time and its
                // revision was not reported by an earlier poll of this instance.
                if(entryDate >= comparisonDateTime && !_previousRevisions.Contains(entryRevision))
                {
                    //we cache the last 15 revisions, so that we don't get dupes
                    _previousRevisions.Enqueue(entryRevision);
                    // Keeps only the newest fifteen numbers: enqueueing a sixteenth makes Count
                    // 16, so the oldest is dropped.
                    if (_previousRevisions.Count > 15)
                        _previousRevisions.Dequeue();

                    XmlNodeList pathNodes = logEntryNode.SelectNodes( "paths/path" );
                    foreach (XmlNode pathNode in pathNodes)
                    {
                        string fileName = pathNode.InnerText;
                        string action = string.Empty;
                        if (pathNode.Attributes["action"] != null)
                        {
                            // Single-letter svn actions map to words; any other code leaves the
                            // action empty.
                            switch (pathNode.Attributes["action"].Value)
                            {
                                case "A":
                                    action = "Added";
                                    break;
                                case "D":
                                    action = "Deleted";
                                    break;
                                case "M":
                                    action = "Modified";
                                    break;
                                case "R":
                                    action = "Replaced";
                                    break;
                            }
                        }
                        FileModificationItem item = new FileModificationItem(fileName);
                        // Uniqueness relies on FileModificationItem's equality. When several
                        // revisions touch the same path, the first entry processed supplies its
                        // user, comment, revision and action.
                        if (!items.Contains(item))
                        {
                            item.SetAttributeValue(FileModificationItemAttribute.User, entryUser);
                            item.SetAttributeValue(FileModificationItemAttribute.Comment, entryComment);
                            item.SetAttributeValue(FileModificationItemAttribute.Version, entryRevision.ToString());
                            item.SetAttributeValue(FileModificationItemAttribute.Action, action);

                            items.Add(item);
                        }
                    }
                }
            }

            return items.ToArray();
        }

        private void Triggered( object sender, EventArgs e )
        {
            // Only the instance whose handler is attached runs this, which is why Clone rebinds
            // the handler.
            if ( GetLatestAutomatically )
            {
                try
                {
                    // The folder check comes after process creation. An empty WorkingFolder throws
                    // a TriggerException that the catch below passes through unwrapped, since only
                    // ProcessException is rewrapped.
                    Win32Process process = CreateTriggerProcess();
                    if (string.IsNullOrEmpty(WorkingFolder))
                    {
                        throw new TriggerException("No working folder has been specified.");
                    }
                    process.WorkingDirectory = WorkingFolder;
                    process.Arguments = string.Format("update {0}", GetCommonSvnOptions());
                    process.Start();
                    process.WaitForExit();
                    // A non-zero exit puts svn's standard error into the inner exception's
                    // message.
                    if (process.ExitCode != 0)
                    {
                        throw new TriggerException(string.Format("svn update failed with exit code {0}", process.ExitCode),
                                            new TriggerException(process.StandardError));
                    }
                }
                catch (ProcessException ex)
                {
                    throw new TriggerException("Failed to Get Latest when triggered", ex);
                }
            }
        }

        private string GetCommonSvnOptions()
        {
            // Always adds --non-interactive. Credentials are added only when Username is set,
            // giving for example --username "user" --password "pw", with both values escaped for
            // quoting.
            return string.Format("--non-interactive {0}", String.IsNullOrEmpty(Username) ? "" : string.Format("--username \"{0}\" --password \"{1}\"", EscapeArgument(Username), EscapeArgument(GetSubversionPassword())));
        }

        public override object Clone()
        {
            // If the base copy carries over the handler bound to the source trigger, that handler
            // is removed and replaced by one bound to the copy, so Get Latest uses the copy's
            // settings.
            SubversionTrigger newTrigger = (SubversionTrigger)base.Clone();
            newTrigger.OnTriggered -= new EventHandler( Triggered );
            newTrigger.OnTriggered += new EventHandler( newTrigger.Triggered );

            //we want a new state.
            newTrigger._previousRevisions = new Queue<int>();

            return newTrigger;
        }
    }
}
