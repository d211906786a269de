/*
 * Polls a Surround SCM repository by running sscm.exe's cc command over the span from the base
 * comparison time to now. Each output line in an eight-field angle-bracket format becomes a
 * FileModificationItem. The base trigger class drives the run through GetExecutable, GetArguments,
 * GetWorkingDir, TestExitCode and GetModifiedFiles. The server, credentials, repository and branch
 * options are shared between the query and the get command that Triggered runs when
 * GetLatestAutomatically is set. If no install folder has been entered, it is looked up in the
 * registry on first use.
 */
using System;
using System.Text.RegularExpressions;
using System.IO;
using System.Collections.Generic;
using Microsoft.Win32;
using SolviRia.FinalBuilderServer.Triggers.Output;
using SolviRia.FinalBuilderServer.ServerAPI;
using SolviRia.FinalBuilderServer.Management;
using SolviRia.FinalBuilderServer.ProcessRunner;

namespace SolviRia.FinalBuilderServer.Triggers
{
    [Serializable]
    [ControlPath("./TriggerControls/ucSurroundTrigger.ascx")]
    [DisplayName("Surround SCM Trigger")]
    public class SurroundTrigger : BaseVersionControlTrigger
    {
        /// <summary>
        /// Matches a whole line of exactly eight &lt;...&gt; fields, none containing &gt;.
        /// ParseLine uses fields 1 to 4, 6 and 7.
        /// </summary>
        private static readonly Regex Line_Expression
            = new Regex("^<([^>]*)><([^>]*)><([^>]*)><([^>]*)><([^>]*)><([^>]*)><([^>]*)><([^>]*)>$", RegexOptions.Compiled | RegexOptions.Singleline );

        private string sscmPath;

        public string Branch { get; set; }
        public string Repository { get; set; }
        public bool SelectByWorkingFolder { get; set; }
        public string WorkingFolder { get; set; }
        public bool Recursive { get; set; }
        public bool GetLatestAutomatically { get; set; }
        
        /// <summary>
        /// Autodetects on each read while the stored path is empty, and keeps any path it finds.
        /// GetExecutable depends on this getter having filled sscmPath.
        /// </summary>
        public string SurroundDirectory
        {
            get
            {
                if ( string.IsNullOrEmpty( sscmPath ) )
                {
                    sscmPath = AutodetectSurroundInstall();
                }

                return sscmPath;
            }
            set { sscmPath = value; }
        }

        public string SurroundServer { get; set; }
        public int SurroundPort { get; set; }
        public string Username { get; set; }
        public string Token { get; set; }
        private string GetSurroundPassword()
        {
            return Management.EncryptionHelper.DecryptPlainString(this.Token);
        }

        public void SetSurroundPassword(string value)
        {
            this.Token = Management.EncryptionHelper.EncryptString(value);
        }

        public static string AutodetectSurroundInstall()
        {
            // Tries the plain path first, then the Wow6432Node path. Returns an empty string when
            // neither has a Directory value, and null when that value is not a string.
            RegistryKey key = Registry.LocalMachine.OpenSubKey( @"SOFTWARE\Seapine Software\Surround SCM" );
            try
            {
                if ( ( key == null ) || ( key.GetValue( "Directory" ) == null ) )
                {
                    key = Registry.LocalMachine.OpenSubKey( @"SOFTWARE\Wow6432Node\Seapine Software\Surround SCM" );
                }
                if ( ( key == null ) || ( key.GetValue( "Directory" ) == null ) )    
                {
                    return string.Empty;
                }
                        
                return key.GetValue( "Directory" ) as string;
            }
            finally
            {
                // Closes whichever key is held at the end.
                if ( key != null )
                {
                    key.Close();
                }
            }
        }

        public SurroundTrigger()
        {
            OnTriggered += new EventHandler( Triggered );
        }

        public override object Clone()
        {
            SurroundTrigger result = (SurroundTrigger)base.Clone();
            // Rebinds the trigger handler to the copy, as in the constructor, so Get Latest uses
            // the copy's own settings.
            result.OnTriggered -= new EventHandler( Triggered );
            result.OnTriggered += new EventHandler( result.Triggered );
            return result;
        }

        protected override string GetAutomaticDescription( ProjectCollection projects )
        {
            // Shows the working folder or the repository, plus the branch only when one is set and
            // repository selection is in use.
            return string.Format("Monitor \"{0}\"{1}",
                    (SelectByWorkingFolder ? WorkingFolder : Repository),
                    (!(string.IsNullOrEmpty(Branch) || SelectByWorkingFolder) ? ", branch " + Branch : string.Empty)
                );
        }

        protected override string GetExecutable()
        {
            // Reading SurroundDirectory runs autodetection and stores its result in sscmPath,
            // which the next line uses.
            if ( string.IsNullOrEmpty( SurroundDirectory ) )
            {
                throw new TriggerException( "Unable to detect a Surround SCM installation. You will need to manually enter the path to Surround SCM." );
            }
            return Path.Combine(sscmPath, "sscm.exe");
        }

        protected override string GetArguments()
        {
            // Produces cc / [-r ]-d<from>:<to> followed by the shared options. Both times are
            // local yyyyMMddHHmmss values, and the end of the span is the current time.
            return string.Format("cc / {0}-d{1}:{2}{3}",
                    ( Recursive ? "-r " : string.Empty ),
                    FormatForSurround( GetComparisonDateTime() ),
                    FormatForSurround( DateTime.Now ),                    
                    GetDefaultSurroundArgs()
                );
        }

        private string GetDefaultSurroundArgs()
        {
            // Each part starts with its own space and is left out when not configured:
            // -Y"user:password" when Username is set, -zserver:port when SurroundServer is set,
            // and the -p/-b options unless selecting by working folder.
            return string.Format("{0}{1}{2}",
                ( String.IsNullOrEmpty(Username) ? "" : string.Format(" -Y\"{0}:{1}\"", EscapeArgument(Username), EscapeArgument(GetSurroundPassword()))),
                ( String.IsNullOrEmpty(SurroundServer) ? "" : string.Format(" -z{0}:{1}", SurroundServer, SurroundPort)),
                ( !SelectByWorkingFolder ? GetBranchAndRepositoryArgs() : string.Empty )
                );
        }

        /// <summary>
        /// Uses the same quoting rule as the Subversion trigger: backslashes before a quote are
        /// doubled and the quote is escaped, and trailing backslashes are doubled, so the value can
        /// sit inside double quotes.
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

        private string GetBranchAndRepositoryArgs()
        {
            // Repository selection needs a repository path, so a missing one fails the run with a
            // message telling the user what to set.
            if ( string.IsNullOrEmpty( Repository ) )
            {
                throw new TriggerException( "No repository path has been specified to test. You need to specify a repository path, or select \"Select by Working Folder\", in order to use this trigger." );
            }
            string output = string.Format( " -p\"{0}\"", EscapeArgument( Repository ) );
            if ( !string.IsNullOrEmpty( Branch ) )
            {
                output += string.Format( " -b\"{0}\"", EscapeArgument( Branch ) );
            }
            return output;
        }

        private static string FormatForSurround( DateTime date )
        {
            // Local time, with no conversion, at one-second resolution.
            return date.ToString( "yyyyMMddHHmmss" );
        }

        protected override string GetWorkingDir()
        {
            // Only working-folder selection requires the folder; otherwise WorkingFolder is
            // returned as it is, even when null or empty.
            if ( SelectByWorkingFolder && string.IsNullOrEmpty( WorkingFolder ) )
            {
                throw new TriggerException( "No working directory has been specified to test. You need to specify a working directory, or a repository path, in order to use this trigger." );
            }
            return WorkingFolder;
        }

        protected override bool TestExitCode( int exitCode, string processOutput )
        {
            if ( exitCode != 0 )
            {
                // The output becomes the inner exception's message, with the text "cruisecontrol"
                // replaced by "surround"; a zero exit defers to the base check.
                throw new TriggerException( "Surround failed with exit code " + exitCode,
                                            new TriggerException( processOutput.Replace( "cruisecontrol", "surround" ) ) );
            }
            return base.TestExitCode( exitCode, processOutput );
        }

        protected override FileModificationItem[] GetModifiedFiles( string processOutput )
        {
            // Output beginning with total-0 means no changes, so an empty array is returned
            // without parsing.
            if ( processOutput.StartsWith( "total-0" ) )
            {
                return new FileModificationItem[0];
            }

            List<FileModificationItem> items = new List<FileModificationItem>();
            // Lines that fail the pattern, such as blank lines, are skipped rather than treated as
            // errors.
            foreach ( string line in processOutput.Split( new string[] { Environment.NewLine }, StringSplitOptions.None ) )
            {
                if ( Line_Expression.IsMatch( line ) )
                {
                    items.Add( ParseLine( line ) );
                }
            }
            return items.ToArray();
        }

        private static FileModificationItem ParseLine( string line )
        {
            Match match = Line_Expression.Match( line );
            // The first two fields are joined with a slash to form the item's name. Field 3 is the
            // version, 4 the action, 7 the user and 6 the comment; fields 5 and 8 are not used.
            FileModificationItem item = new FileModificationItem( string.Format( "{0}/{1}", match.Groups[1].Value, match.Groups[2].Value ) );
            item.SetAttributeValue( FileModificationItemAttribute.Version, match.Groups[3].Value );
            item.SetAttributeValue( FileModificationItemAttribute.Action, match.Groups[4].Value );
            item.SetAttributeValue( FileModificationItemAttribute.User, match.Groups[7].Value );
            item.SetAttributeValue( FileModificationItemAttribute.Comment, match.Groups[6].Value );
            return item;
        }

        private void Triggered( object sender, EventArgs e )
        {
            if ( GetLatestAutomatically )
            {
                try
                {
                    // The get reuses the query's executable, working directory and shared options,
                    // and adds -wskip, plus -r when Recursive is set.
                    Win32Process process = new Win32Process();
                    process.ExecutableFile = GetExecutable();
                    process.WorkingDirectory = GetWorkingDir();
                    // GetWorkingDir only throws in working-folder mode, so this check covers
                    // repository mode with no folder set.
                    if ( string.IsNullOrEmpty( process.WorkingDirectory ) )
                    {
                        throw new TriggerException( "No working directory was specified." );
                    }
                    process.Arguments = string.Format( "get / -wskip {0}{1}", ( Recursive ? " -r" : string.Empty ), GetDefaultSurroundArgs() );
                    process.Start();
                    process.WaitForExit();
                    if ( process.ExitCode != 0 )
                    {
                        // The get's standard output and standard error together form the message.
                        throw new TriggerException( process.StandardOutput + process.StandardError );
                    }
                }
                catch(Exception ex)
                {
                    // Every failure, including the TriggerExceptions thrown above and any from
                    // GetExecutable, is wrapped in one more TriggerException.
                    throw new TriggerException("Failed to Get Latest when Triggering", ex);
                }
            }
        }
    }
}
