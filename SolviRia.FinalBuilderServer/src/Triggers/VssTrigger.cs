/*
 * Polls a SourceSafe project by running ss.exe history over the span from the last comparison time
 * to now, parses the output with VssOutputParser, and keeps only entries whose Type attribute
 * names a change. The overridden hooks supply the executable, arguments, working directory and
 * SSDIR for that run. Around the run they impersonate the process user, set that account's
 * SourceSafe UILanguage to 1033 and revert it afterwards, with the RegistryChanger kept in a field
 * between the two calls. When GetLatestOnTrigger is set, the OnTriggered handler runs a second
 * ss.exe get with the same credentials and SSDIR.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Security.Principal;
using System.Text.RegularExpressions;
using SolviRia.FinalBuilderServer.Logging;
using SolviRia.FinalBuilderServer.ProcessRunner;
using SolviRia.FinalBuilderServer.ServerAPI;
using SolviRia.FinalBuilderServer.Triggers.Output;

namespace SolviRia.FinalBuilderServer.Triggers
{
    [Serializable]
    [DisplayName("Visual SourceSafe Trigger")]
    [ControlPath("./TriggerControls/ucVssTrigger.ascx")]
    public class VssTrigger : BaseVersionControlTrigger
    {
        /// <summary>
        /// Null or empty means not configured, so reading SSExePath autodetects it.
        /// </summary>
        String _ssExePath;
        string _culture;
        /// <summary>
        /// Not serialized, so after deserialization it is null and OnBeforeTriggerProcessStart
        /// recreates it.
        /// </summary>
        [NonSerialized]
        RegistryChanger _regMod;
        /// <summary>
        /// Built lazily by DoIncludeModification and rebuilt after deserialization or a Culture
        /// change.
        /// </summary>
        [NonSerialized]
        Regex _validModificationRegex;
        public string Project { get; set; }
        public string Culture
        {
            get { return _culture; }
            set
            {
                _culture = value;
                _validModificationRegex = null;
            }
        }
        public string WorkingFolder { get; set; }
        public bool SelectByWorkingFolder { get; set; }

        public bool ReplaceWriteOnlyFilesOnGet { get; set; }
        public bool Recursive { get; set; }
        public bool GetLatestOnTrigger { get; set; }

        public string SSExePath
        {
            get
            {
                // If autodetection finds nothing it returns an empty string, so every later read
                // retries detection.
                if (String.IsNullOrEmpty(_ssExePath))
                {
                    _ssExePath = AutodetectSSExePath();
                }
                return _ssExePath;
            }
            set { _ssExePath = value; }
        }
        public string Username { get; set; }
        /// <summary>
        /// Holds the password encrypted, and it is decrypted only when the command line is built.
        /// </summary>
        public string Token { get; set; }

        public void SetSourceSafePassword(string value)
        {
            Token = Management.EncryptionHelper.EncryptString(value);
        }

        private string GetSourceSafePassword()
        {
            return Management.EncryptionHelper.DecryptPlainString(Token);
        }


        public string OverrideSSDir { get; set; }


        /// <summary>
        /// Tries the vssClnt.srg Path value first, using its directory plus win32\ss.exe, from the
        /// native key and then the Wow6432Node one. Next it tries the SourceSafe key's
        /// SCCServerPath directory, with ss.exe before win32\ss.exe. A candidate is returned only
        /// if the file exists, and an empty string means none was found.
        /// </summary>
        public static string AutodetectSSExePath()
        {
            var regKey = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Microsoft\Shared Tools\vssClnt.srg");
            if (regKey == null)
            {
                regKey = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Wow6432Node\Microsoft\Shared Tools\vssClnt.srg");
            }

            if (regKey != null)
            {
                using (regKey)
                {
                    var value = regKey.GetValue("Path") as string;
                    if (value != null)
                    {
                        value = Path.Combine(Path.GetDirectoryName(value), @"win32\ss.exe");
                        if (File.Exists(value))
                            return value;
                    }
                }
            }

            using (var ssRegKey = GetSourceSafeKey())
            {
                if (ssRegKey != null && ssRegKey.GetValue("SCCServerPath") != null)
                {
                    var value = ssRegKey.GetValue("SCCServerPath") as string;
                    if (value != null)
                    {
                        value = Path.GetDirectoryName(value);
                        if (File.Exists(Path.Combine(value, "ss.exe")))
                            return Path.Combine(value, "ss.exe");
                        if (File.Exists(Path.Combine(value, @"win32\ss.exe")))
                            return Path.Combine(value, @"win32\ss.exe");
                    }
                }
            }
            return String.Empty;
        }

        static Microsoft.Win32.RegistryKey GetSourceSafeKey()
        {

            var regKey = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Microsoft\SourceSafe");
            // Falls back to Wow6432Node when the native key is missing or has neither database
            // value, and the result can still be null. Callers own and dispose the returned key.
            if (regKey == null || (regKey.GetValue("Current Database") == null && regKey.GetValue("API Current Database") == null))
            {
                regKey = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Wow6432Node\Microsoft\SourceSafe");
            }
            return regKey;
        }


        public static String[] GetVSSDatabaseList()
        {
            using (var regKey = GetSourceSafeKey())
            {
                if (regKey != null && regKey.OpenSubKey("Path") != null)
                {
                    var pathKey = regKey.OpenSubKey("Path");
                    var paths = new List<String>();
                    // Value names under Path are ignored, and only non-empty string values are
                    // collected.
                    foreach (string path in pathKey.GetValueNames())
                    {
                        var pathValue = pathKey.GetValue(path) as string;
                        if (!String.IsNullOrEmpty(pathValue))
                            paths.Add(pathValue);
                    }
                    return paths.ToArray();
                }
                return new String[0];
            }
        }

        public static String GetCurrentVSSDatabase()
        {
            using (var regKey = GetSourceSafeKey())
            {
                if (regKey != null)
                {
                    // Current Database wins over API Current Database when both are set.
                    if (regKey.GetValue("Current Database") != null)
                        return regKey.GetValue("Current Database") as string;
                    if (regKey.GetValue("API Current Database") != null)
                        return regKey.GetValue("API Current Database") as string;
                }
            }
            return String.Empty;
        }

        protected override bool TestExitCode(int exitCode, string processOutput)
        {
            // Any nonzero exit throws, carrying the ss.exe output as the inner exception's
            // message, so the base check only ever sees exit code 0.
            if (exitCode != 0)
                throw new TriggerException("Failed to get history from SourceSafe. SS.Exe exited with exit code " + exitCode, new TriggerException(processOutput));
            return base.TestExitCode(exitCode, processOutput);
        }

        public VssTrigger()
        {
            OnTriggered += VssTrigger_OnTriggered;
        }

        public override object Clone()
        {
            var clone = (VssTrigger)base.Clone();
            // Removes the handler bound to this instance and binds the clone's own, so a triggered
            // clone uses its own GetLatestOnTrigger, Project and credentials.
            clone.OnTriggered -= VssTrigger_OnTriggered;
            clone.OnTriggered += clone.VssTrigger_OnTriggered;
            return clone;
        }



        protected override void BeforeTest()
        {
            base.BeforeTest();
            // This is the same database directory that AddExtraEnvironmentVariables exports as
            // SSDIR, so the lock is keyed per database.
            var sourceSafeDir = String.IsNullOrEmpty(OverrideSSDir) ? GetCurrentVSSDatabase() : OverrideSSDir;
            SetConcurrencyLock(sourceSafeDir);
        }

        protected override void OnBeforeTriggerProcessStart(object sender, ProcessEventArgs e)
        {

            var winid = new WindowsIdentity(e.UserToken);

            using (WindowsImpersonationContext impersonationContext = winid.Impersonate())
            {
                if (_regMod == null)
                {
                    // The key sits under the impersonated user's SID in HKEY_USERS (its name on Mono, whose identities have no SID), so the UI
                    // language is changed for the account ss.exe runs as. The changer is kept
                    // across runs so Revert can restore the prior value.
                    _regMod = new RegistryChanger(Microsoft.Win32.Registry.Users, (Environment.OSVersion.Platform == PlatformID.Unix ? winid.Name : winid.User.Value) + @"\Software\Microsoft\Sourcesafe", "UILanguage", Microsoft.Win32.RegistryValueKind.DWord);
                }
                // This write runs while impersonating, and Undo ends the impersonation before the
                // context is disposed.
                _regMod.Set(1033);

                impersonationContext.Undo();
            }
        }

        protected override void OnAfterTriggerProcessFinish(object sender, ProcessEventArgs e)
        {
            var winid = new WindowsIdentity(e.UserToken);

            using (WindowsImpersonationContext impersonationContext = winid.Impersonate())
            {
                // Only reverts if Set ran on this instance's changer, and a changer lost to
                // serialization leaves nothing to revert.
                if (_regMod != null)
                    _regMod.Revert();
                impersonationContext.Undo();
            }
        }

        protected override string GetExecutable()
        {
            return SSExePath;
        }

        protected override string GetArguments()
        {
            // The version range runs from now back to the comparison time, for example history
            // "$/App" -Vd<now>~<since> -I- -Y"user","pw" -R. With SelectByWorkingFolder the target
            // is "." and is resolved against GetWorkingDir.
            return String.Format(
                @"history ""{0}"" -Vd{1}~{2}{3}",
                this.SelectByWorkingFolder ? @"." : this.Project,
                VSSFormatDateTime(DateTime.Now),
                VSSFormatDateTime(GetComparisonDateTime()),
                GetCommonVSSOptions());
        }


        static String VSSFormatDateTime(DateTime arg)
        {
            // Uses the thread's current culture, not the Culture property. A time "2:07 PM"
            // becomes "2:07p", and every remaining space is removed, including the one in the
            // date;time joint.
            string timeString = String.Format("{0};{1}", arg.ToString("d"), arg.ToString("t"));
            timeString = timeString.Replace(" AM", "a");
            timeString = timeString.Replace(" PM", "p");
            timeString = timeString.Replace(" ", "");
            return timeString;
        }

        string GetCommonVSSOptions()
        {
            // Throws before any process is created, for both the history and get commands.
            if (String.IsNullOrEmpty(Username))
                throw new TriggerException("No username has been specified for the VSS database.");

            // The decrypted password is placed in the command line, and -R is added only when
            // Recursive is set.
            return String.Format(@" -I- -Y""{0}"",""{1}""{2}",
                Username,
                GetSourceSafePassword(),
                Recursive ? " -R" : String.Empty);
        }

        protected override string GetAutomaticDescription(ProjectCollection projects)
        {
            return String.Format(@"Monitor ""{0}""", SelectByWorkingFolder ? this.WorkingFolder : Project);
        }

        protected override string GetWorkingDir()
        {
            // A missing working folder silently falls back to the base directory.
            if (SelectByWorkingFolder && Directory.Exists(WorkingFolder))
                return WorkingFolder;
            return base.GetWorkingDir();
        }

        protected override void AddExtraEnvironmentVariables(Dictionary<String, String> variables)
        {
            if (!String.IsNullOrEmpty(OverrideSSDir))
            {
                // Dictionary.Add throws if SSDIR is already present in the passed dictionary.
                variables.Add("SSDIR", OverrideSSDir);
            }
            else
            {
                variables.Add("SSDIR", GetCurrentVSSDatabase());
            }
        }

        void VssTrigger_OnTriggered(object sender, EventArgs e)
        {

            if (GetLatestOnTrigger)
            {
                // Does nothing unless GetLatestOnTrigger is set. By working folder it gets "*"
                // into that folder, otherwise the Project path with an empty working directory.
                // -GWR or -GWS follows ReplaceWriteOnlyFilesOnGet.
                var executable = GetExecutable();
                var workingDir = SelectByWorkingFolder ? this.GetWorkingDir() : String.Empty;
                var arguments = String.Format(
                    @"get ""{0}""{1}{2}",
                    SelectByWorkingFolder ? @"*" : Project,
                    ReplaceWriteOnlyFilesOnGet ? " -GWR" : " -GWS",
                    GetCommonVSSOptions());

                var process = CreateProcess(executable, workingDir, arguments);
                AddExtraEnvironmentVariables(process.SetEnvironmentVariables);
                if (NetworkConnections != null)
                    process.NetworkConnections.AddRange(NetworkConnections);
                process.Start();
                // Blocks the triggering thread until get finishes, and a nonzero exit throws with
                // standard error as the inner message.
                process.WaitForExit();
                if (process.ExitCode != 0)
                    throw new TriggerException("Get Latest failed with exit code " + process.ExitCode, new TriggerException(process.StandardError));
            }
        }

        protected override FileModificationItem[] GetModifiedFiles(string processOutput)
        {
            List<FileModificationItem> result = new List<FileModificationItem>();
            if (!String.IsNullOrEmpty(processOutput))
            {
                // An unknown culture name makes GetCultureInfo throw, while an empty name falls
                // back to the current culture.
                var parser = new VssOutputParser(processOutput, CreateCultureInfo(Culture), VerboseLogging, GetProject().GetLogger());
                foreach (var block in parser.Blocks)
                {
                    result.Add(block.SourceControlItem);
                }
            }
            // Filtering runs after parsing, so blocks without a matching Type attribute are
            // dropped.
            result.RemoveAll(p => !DoIncludeModification(p));
            return result.ToArray();
        }

        bool DoIncludeModification(FileModificationItem item)
        {
            if (_validModificationRegex == null)
                _validModificationRegex = new Regex(@"destroyed|created|deleted|renamed|added|shared|Checked\sin", RegexOptions.IgnoreCase | RegexOptions.IgnorePatternWhitespace);
            if (item.Attributes.ContainsKey(FileModificationItemAttribute.Type))
            {

                string type = item.Attributes[FileModificationItemAttribute.Type];
                return _validModificationRegex.IsMatch(type);
            }
            // Items with no Type attribute are excluded.
            return false;
        }

        static CultureInfo CreateCultureInfo(string culture)
        {
            // An empty or null name falls back to CultureInfo.CurrentCulture.
            if (!string.IsNullOrEmpty(culture))
                return CultureInfo.GetCultureInfo(culture);
            return CultureInfo.CurrentCulture;
        }

    }
}
