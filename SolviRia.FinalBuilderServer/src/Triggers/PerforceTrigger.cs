/*
 * Polls a Perforce server through p4.exe for changelists submitted within the comparison window
 * and reports the files each one touched. GetArguments builds a `changes -s submitted` command
 * with a date range for each configured file spec. GetModifiedFiles parses the changelist header
 * lines and then runs `describe -s` once per changelist to list its files.
 * AddExtraEnvironmentVariables passes client, user, password and server to the base class as P4
 * environment variables, and with ticket authentication BeforeTest runs `p4 login` first. The
 * password is stored encrypted in Token, and when OnTriggered is raised the file specs can be
 * synced.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.IO;
using SolviRia.FinalBuilderServer.ServerAPI;
using SolviRia.FinalBuilderServer.Triggers.Output;
using SolviRia.FinalBuilderServer.ProcessRunner;
using Microsoft.Win32;
using System.Text.RegularExpressions;
using System.Globalization;
using SolviRia.FinalBuilderServer.Management;

namespace SolviRia.FinalBuilderServer.Triggers
{
    [Serializable]
    [ControlPath("./TriggerControls/ucPerforceTrigger.ascx")]
    [DisplayName("Perforce Trigger")]
    public class PerforceTrigger : BaseVersionControlTrigger
    {
        /// <summary>
        /// Matches a `p4 changes` header line, one per line because the regex is Multiline. Group 1
        /// is the changelist number, group 2 the text between "by " and the quoted comment, and
        /// group 3 the comment inside the single quotes. The date must be written as four, two and
        /// two digits separated by '/'.
        /// </summary>
        private const string changesetPattern = @"^Change (\d+) on \d\d\d\d/\d\d/\d\d by (.*) '(.*)'";

        /// <summary>
        /// Matches describe lines such as "... //depot/a.cs#3 edit". Group 1 is the depot path
        /// without the "#revision". The optional \r lets CRLF output match, because in Multiline
        /// mode $ matches only before \n.
        /// </summary>
        private const string affectedFilesPattern = @"^\.\.\. (.+)#\d+ [a-z]+\r?$";

        public string Server { get; set; }

        public string Username { get; set; }

        /// <summary>
        /// Holds the password as produced by EncryptionHelper.EncryptString; SetPassword writes it
        /// and GetPassword decrypts it again, so the plain password is not kept on the instance.
        /// </summary>
        public string Token { get; set; }

        public bool UseTicketBasedAuthentication { get; set; }

        public void SetPassword(string password)
        {
            Token = EncryptionHelper.EncryptString(password);
        }

        private string GetPassword()
        {
            return EncryptionHelper.DecryptPlainString(Token);
        }

        public string Filespec { get; set; }

        public string Client { get; set; }

        public bool SyncOnTrigger { get; set; }

        string _p4exePath;

        /// <summary>
        /// Empty or null values are replaced by a registry lookup on read and cached in _p4exePath.
        /// If the lookup finds nothing, the field stays null and the lookup is tried again on the
        /// next read.
        /// </summary>
        public string P4ExePath
        {
            get
            {
                if (String.IsNullOrEmpty(_p4exePath))
                    _p4exePath = AutodetectP4Exe();

                return _p4exePath;
            }
            set { _p4exePath = value; }
        }

        public PerforceTrigger()
        {
            OnTriggered += new EventHandler(PerforceTrigger_OnTriggered);
        }

        /// <summary>
        /// The clone's OnTriggered is rewired by removing the handler bound to this instance and
        /// adding one bound to the clone. A sync started through the clone therefore uses the
        /// clone's file specs and settings.
        /// </summary>
        public override object Clone()
        {
            PerforceTrigger ret = (PerforceTrigger)base.Clone();

            //Unhook original event and add our own hook
            ret.OnTriggered -= new EventHandler(PerforceTrigger_OnTriggered);
            ret.OnTriggered += new EventHandler(ret.PerforceTrigger_OnTriggered);

            return ret;
        }

        protected override void BeforeTest()
        {
            base.BeforeTest();

            // The login step runs only with ticket-based authentication enabled. Without it, the
            // password reaches p4 only through P4PASSWD.
            if (this.UseTicketBasedAuthentication)
            {
                using (Win32Process proc = this.CreateTriggerProcess())
                {
                    try
                    {
                        // The password goes in on standard input, which `p4 login` reads, rather
                        // than appearing in the command line.
                        proc.StdInValue = GetPassword();
                        // The user name is quoted, with embedded double quotes escaped by a
                        // backslash: a"b becomes "a\"b".
                        proc.Arguments = string.Format("-u \"{0}\" login", this.Username == null ? null : this.Username.Replace("\"", "\\\""));
                        proc.Start();
                        proc.WaitForExit();
                    }
                    catch (Exception ex)
                    {
                        // Exceptions while starting or waiting for the process are wrapped with
                        // the original as the inner exception.
                        throw new TriggerException("Perforce login failed", ex);
                    }

                    if (proc.ExitCode != 0)
                    {
                        // A non-zero exit fails the poll. Standard output and error are attached
                        // together as an inner exception for diagnosis.
                        throw new TriggerException("Perforce login failed with error code " + proc.ExitCode, new TriggerException(proc.StandardOutput + proc.StandardError));
                    }
                }
            }
        }

        /// <summary>
        /// Reads the default value of the App Paths key for p4.exe, trying the normal registry view
        /// first and the Wow6432Node view second. It returns null if neither key exists or the
        /// value is not a string. The key is closed in finally on every path.
        /// </summary>
        public static string AutodetectP4Exe()
        {
            //First look for a 32-bit install
            RegistryKey key = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Microsoft\Windows\CurrentVersion\App Paths\p4.exe");

            try
            {
                //if this isn't found try 64-bit
                if (key == null)
                    key = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Wow6432Node\Microsoft\Windows\CurrentVersion\App Paths\p4.exe");

                if (key != null)
                    return key.GetValue(null) as string;
                else
                    return null;
            }
            finally
            {
                if (key != null)
                    key.Close();
            }
        }

        protected override string GetExecutable()
        {
            string p4exe = this.P4ExePath;
            if (string.IsNullOrEmpty(p4exe))
                throw new TriggerException("No path has been specified for p4.exe.");

            if (!File.Exists(p4exe))
                throw new TriggerException("p4.exe not found at path " + p4exe);

            return p4exe;
        }

        protected override string GetArguments()
        {
            // Each spec adds " <spec>@from,@to". A Filespec of "//depot/a/..." gives `changes -s
            // submitted "//depot/a/..."@<from>,@<to>`. With no specs, GetFileSpecs(false) yields
            // one empty spec, so only the date range is passed.
            StringBuilder depotPaths = new StringBuilder();
            foreach (string filespec in this.GetFileSpecs(false))
            {
                depotPaths.Append(' ');
                depotPaths.Append(this.GetFilePattern(filespec));
            }
            return String.Format("changes -s submitted{0}", depotPaths);
        }

        private string GetFilePattern(string fileSpec)
        {
            // Surrounding quotes typed by the user are trimmed before the spec is quoted again, so
            // "\"//a/...\"" does not end up doubly quoted. The range runs from the comparison time
            // to the current local time.
            return String.Format("{0}@{1},@{2}", !String.IsNullOrEmpty(fileSpec) ? "\"" + fileSpec.Trim(new char[] { '"' }) + "\"" : String.Empty, FormatPerforceDate(this.GetComparisonDateTime()), FormatPerforceDate(DateTime.Now));
        }

        private string[] GetFileSpecs(bool allowEmpty)
        {
            // Filespec holds one spec per line; blank lines are dropped. With allowEmpty false, an
            // empty result is replaced by one empty spec so callers still loop once.
            string[] fileSpecs = this.Filespec.Split(new char[] { '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries);
            if (!allowEmpty && fileSpecs.Length == 0)
                fileSpecs = new string[] { string.Empty };

            return fileSpecs;
        }

        private string GetFileSpecString()
        {
            StringBuilder fileSpecSb = new StringBuilder();
            foreach (string filespec in this.GetFileSpecs(true))
            {
                // Each spec is written with a leading space and its own quotes, so two lines give
                // ` "//a/..." "//b/..."`. Unlike GetFilePattern, existing quotes are not trimmed
                // here.
                fileSpecSb.Append(" \"");
                fileSpecSb.Append(filespec);
                fileSpecSb.Append("\"");
            }
            return fileSpecSb.ToString();
        }

        static string FormatPerforceDate(DateTime date)
        {
            // The backslashes make '/' and ':' literal, so the culture's date and time separators
            // are not used. The result has the form yyyy/MM/dd:HH:mm:ss.
            return date.ToString("yyyy\\/MM\\/dd\\:HH\\:mm\\:ss", CultureInfo.InvariantCulture.DateTimeFormat);
        }

        protected override string GetAutomaticDescription(ProjectCollection projects)
        {
            // The result lists the quoted file specs, then " on " and the server when both are
            // present. With no server only the specs appear, and with no specs only the server
            // appears.
            string fileSpecString = this.GetFileSpecString();
            bool haveFileSpec = String.IsNullOrEmpty(fileSpecString);

            bool hasServer = String.IsNullOrEmpty(this.Server);

            return String.Format("Monitoring {0}{1}{2}",
                fileSpecString,
                (!haveFileSpec && !hasServer) ? " on " : String.Empty, 
                !hasServer ? this.Server : String.Empty);
        }

        protected override void AddExtraEnvironmentVariables(Dictionary<string, string> variables)
        {
            // Each value is added only when set. Dictionary.Add throws if the caller already
            // supplied one of these keys.
            if (!String.IsNullOrEmpty(this.Client))
                variables.Add("P4CLIENT", this.Client);

            if (!String.IsNullOrEmpty(this.Username))
                variables.Add("P4USER", this.Username);

            if (!String.IsNullOrEmpty(GetPassword()))
                variables.Add("P4PASSWD", GetPassword());

            if (!String.IsNullOrEmpty(this.Server))
            {
                // The pattern is not anchored, so it only needs some "name:digits" part:
                // "perforce:1666" and "ssl:perforce:1666" pass, while "perforce" throws.
                if (!Regex.IsMatch(this.Server, "[\\d\\w\\.]+:\\d+"))
                    throw new TriggerException("Perforce server must be given in the format Server:Port");

                variables.Add("P4PORT", this.Server);
            }
        }

        protected override bool TestExitCode(int exitCode, string processOutput)
        {
            // Any non-zero exit throws, with the process output attached as an inner exception. A
            // zero exit is left to the base class check.
            if (exitCode != 0)
                throw new TriggerException(string.Format("p4.exe exited with error code {0}", exitCode), new TriggerException(processOutput));

            return base.TestExitCode(exitCode, processOutput);
        }

        protected override FileModificationItem[] GetModifiedFiles(string processOutput)
        {
            // Whitespace-only output means no changelists in the range, so there is nothing to
            // report and no describe calls are made.
            if (string.IsNullOrEmpty(processOutput.Trim()))
                return new FileModificationItem[0];

            // Throws if non-blank output contains no changelist header lines.
            PerforceChangesetInformation[] changesets = GetChangeSets(processOutput);

            List<FileModificationItem> items = new List<FileModificationItem>();

            FileModificationItem item;

            foreach (PerforceChangesetInformation changeset in changesets)
            {
                // Starts one describe process for each changelist, so the cost grows with the
                // number of changes in the window.
                foreach (string filePath in this.GetFilesForChangeset(changeset.ID))
                {
                    item = new FileModificationItem(filePath);
                    item.SetAttributeValue(FileModificationItemAttribute.Comment, changeset.Comment);
                    item.SetAttributeValue(FileModificationItemAttribute.User, changeset.User);
                    item.SetAttributeValue(FileModificationItemAttribute.Version, changeset.ID.ToString());

                    // An item that Contains finds already in the list is skipped, so a repeated
                    // file keeps the attributes from its first changelist.
                    if (!items.Contains(item))
                        items.Add(item);
                }
            }
            return items.ToArray();
        }

        private class PerforceChangesetInformation
        {
            public int ID { get; private set; }

            public string User { get; private set; }

            public string Comment { get; private set; }

            public PerforceChangesetInformation(int changesetID, string user, string comment)
            {
                this.ID = changesetID;
                this.User = user;
                this.Comment = comment;
            }
        }

        /// <summary>
        /// Static and compiled, so all instances share one regex.
        /// </summary>
        private readonly static Regex _matchChangesetNumber =
            new Regex(changesetPattern,
                RegexOptions.Multiline | RegexOptions.Compiled);

        private static PerforceChangesetInformation[] GetChangeSets(string processOutput)
        {
            MatchCollection matches = _matchChangesetNumber.Matches(processOutput);
            List<PerforceChangesetInformation> changesets = new List<PerforceChangesetInformation>();

            // Output that is not blank but matches no header is treated as an error rather than as
            // no changes.
            if (matches == null || matches.Count == 0)
                throw new TriggerException("Unexpected output from p4.exe", new TriggerException(processOutput));

            foreach (Match m in matches)
            {
                // The group is all digits, but a number too large for an int makes int.Parse throw
                // an OverflowException.
                int changesetID = int.Parse(m.Groups[1].Value);
                string user = m.Groups[2].Value;
                string comment = m.Groups[3].Value;

                changesets.Add(new PerforceChangesetInformation(changesetID, user, comment));
            }

            return changesets.ToArray();
        }

        /// <summary>
        /// Runs `describe -s &lt;number&gt;` and parses whatever standard output comes back. Only
        /// ProcessException is wrapped with the changelist number.
        /// </summary>
        private string[] GetFilesForChangeset(int changeset)
        {
            using (Win32Process proc = this.CreateTriggerProcess())
            {
                try
                {
                    proc.Arguments = String.Format("describe -s {0}", changeset);
                    proc.Start();
                    proc.WaitForExit();

                    return GetAffectedFiles(proc.StandardOutput);
                }
                catch (ProcessException ex)
                {
                    throw new TriggerException(String.Format("Failed to get files for changeset {0}", changeset), ex);
                }
            }
        }

        private readonly static Regex _affectedFilesRegex =
            new Regex(affectedFilesPattern,
                RegexOptions.Multiline | RegexOptions.Compiled);

        private static string[] GetAffectedFiles(string output)
        {
            // Output with no matching file lines gives an empty array.
            MatchCollection matches = _affectedFilesRegex.Matches(output);
            string[] result = new string[matches.Count];
            for (int i = 0; i < matches.Count; i++)
                result[i] = matches[i].Groups[1].Value;

            return result;
        }

        private void PerforceTrigger_OnTriggered(object sender, EventArgs e)
        {
            // The sync uses the same file specs as the polling. With no specs the command is a
            // bare `sync`, which updates the client's whole view.
            if (SyncOnTrigger)
            {
                using (Win32Process proc = this.CreateTriggerProcess())
                {
                    try
                    {
                        proc.Arguments = "sync " + this.GetFileSpecString();
                        proc.Start();
                        proc.WaitForExit();
                    }
                    catch (ProcessException ex)
                    {
                        throw new TriggerException("Perforce Automatic Sync failed", ex);
                    }

                    // A non-zero exit fails the sync, with standard output and error attached as
                    // the inner exception.
                    if (proc.ExitCode != 0)
                    {
                        throw new TriggerException("Perforce Automatic Sync failed with error code " + proc.ExitCode, new TriggerException(proc.StandardOutput + proc.StandardError));
                    }
                }
            }
        }
    }
}
