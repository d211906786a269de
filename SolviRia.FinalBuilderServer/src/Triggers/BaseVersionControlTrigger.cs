using System;
using System.Text;
using System.Text.RegularExpressions;
using System.Xml.Serialization;
using SolviRia.FinalBuilderServer.Logging;
using SolviRia.FinalBuilderServer.ServerAPI;
using SolviRia.FinalBuilderServer.Triggers.Output;

namespace SolviRia.FinalBuilderServer.Triggers
{
    [Serializable]
    public abstract class BaseVersionControlTrigger : BaseRunProcessTrigger
    {
        private string _excludeFiles;
        /// <summary>
        /// When every change in a check was excluded, this holds that check's start time, so later
        /// queries begin after those changes.
        /// </summary>
        private DateTime _lastIgnoredChange;

        [NonSerialized]
        private Regex _excludeRegEx;

        /// <summary>
        /// Parses the output of the version control process into the list of modified files.
        /// </summary>
        protected abstract FileModificationItem[] GetModifiedFiles(string processOutput);

        public BaseVersionControlTrigger()
        {
            // Any settings update invalidates the cached exclusion regex and the ignored-change
            // time.
            OnUpdated += BaseVersionControlTrigger_OnUpdated;
        }

        private void BaseVersionControlTrigger_OnUpdated(object sender, ServerAPI.UpdatableObject.UpdatedEventArgs e)
        {
            this._excludeRegEx = null;
            this._lastIgnoredChange = DateTime.MinValue;
        }

        public override object Clone()
        {
            // The copied handler is still bound to the original object, so it is swapped for one
            // bound to the clone.
            var clone = (BaseVersionControlTrigger) base.Clone();
            clone.OnUpdated -= BaseVersionControlTrigger_OnUpdated;
            clone.OnUpdated += clone.BaseVersionControlTrigger_OnUpdated;
            return clone;
        }

        /// <summary>
        /// Gets a timeout from this instance of when the version control 
        /// process should have finished.
        /// </summary>
        protected override uint GetTimeout()
        {
            // 0 selects the default of three hours, which is 10,800,000 ms.
            if (Timeout == 0)
                return (uint)TimeSpan.FromHours(3).TotalMilliseconds;

            return Timeout;
        }

        /// <summary>
        /// Timeout in milliseconds to the version control executable
        /// (after the time elapses it will be forcibly terminated).
        /// </summary>
        public uint Timeout { get; set; }

        public string ExcludeFiles
        {
            get { return _excludeFiles; }
            set
            {
                // Cached state is reset only when the value actually changes.
                if (_excludeFiles != value)
                {
                    _excludeFiles = value;
                    _excludeRegEx = null;
                    _lastIgnoredChange = DateTime.MinValue;
                }
            }
        }

        /// <summary>
        /// Gets or sets whether verbose output will be sent to the Engine log to indicate
        /// which file changes caused the trigger to fire.
        /// </summary>
        public bool VerboseLogging { get; set; }

        private void VerboseLog(string message)
        {
            if (VerboseLogging)
                this.LogEntry(message, EntryType.Information);
        }

        /// <summary>
        /// Called by the base class to determine if the trigger should fire based on the possibly xml
        /// output of whatever process is used to get item modification status.
        /// </summary>
        /// <param name="output">Overrides will return a derived TriggerOutput with extra information populated.</param>
        protected override bool TestOutput(string processOutput, out ITriggerOutput output)
        {
            FileModificationItem[] items = GetModifiedFiles(processOutput);            
            output = new FileModificationTriggerOutput(this.Name);

            // No items found - not triggering
            if (items.Length == 0) return false;

            // check if any of the items are in the exclusions
            Regex excludeRegEx = GetExcludeRegEx();

            int includedItems = 0;
            var sbDebug = new StringBuilder();
            foreach (FileModificationItem item in items)
            {
                // An item is excluded if the pattern matches either its full path or its bare file
                // name. For example, "*.txt" excludes "src/a.txt" through the name "a.txt".
                bool isIncluded = excludeRegEx == null 
                                     || !excludeRegEx.IsMatch(item.Name) 
                                     && !excludeRegEx.IsMatch(ExtractFileName(item.Name));
                
                if (isIncluded)
                {
                    includedItems++;
                    ((FileModificationTriggerOutput)output).Items.Add(item);
                }

                sbDebug.AppendLine(string.Format("{0}{1}", item.Name, isIncluded ? string.Empty : " (Excluded)"));
            }

            int excludedItems = items.Length - includedItems;
            if (includedItems == 0)
            {
                // The exclusions caused all items to be filtered
                _lastIgnoredChange = this.LastStartTime;
                this.VerboseLog(string.Format("Found {0} modified files which were all excluded from the trigger. Not triggering.", items.Length));
            }
            else if (excludedItems == 0)
            {
                this.VerboseLog(string.Format("Found {0} modified files.", items.Length));
            }
            else
            {
                // Some items were excluded
                this.VerboseLog(string.Format("Found {0} modified files, of which {1} were excluded.", items.Length, excludedItems));
            }
            
            this.VerboseLog(sbDebug.ToString());

            return includedItems > 0;
        }

        protected internal override DateTime GetComparisonDateTime()
        {
            var d = base.GetComparisonDateTime();
            // Queries start from whichever is later, the last trigger time or the last
            // all-excluded check.
            return _lastIgnoredChange > d ? _lastIgnoredChange : d;
        }
        
        public override void ResetLastTriggered()
        {
            base.ResetLastTriggered();
            this._lastIgnoredChange = DateTime.MinValue;
        }

        private static string ExtractFileName(string name)
        {
            // This takes the position of the last separator of either kind. A path ending in a
            // separator yields an empty name.
            int pos = Math.Max(name.LastIndexOf("/"), name.LastIndexOf(@"\"));
            if (pos == -1)
                return name;

            if (pos + 1 < name.Length)
                return name.Substring(pos + 1);

            return String.Empty;
        }

        private Regex GetExcludeRegEx()
        {
            if (this._excludeRegEx == null)
            {
                if (String.IsNullOrEmpty(this._excludeFiles))
                    return null;

                // Wildcards are translated after escaping. Semicolons separate alternatives. "**"
                // matches any characters, "*" matches within one path segment, "?" matches one
                // non-separator character, and either slash matches either separator. The whole
                // pattern is anchored and case-insensitive. For example, "*.dll" becomes
                // ^(([^\\/]*\.dll))$.
                string pattern = Regex.Escape(this._excludeFiles);
                pattern = Regex.Replace(pattern, @"(\\\\|/)", @"(\\|/)");
                pattern = pattern.Replace(@"\*\*", ".*");
                pattern = pattern.Replace(@"\*", @"[^\\/]*");
                pattern = pattern.Replace(@"\?", @"[^\\/]");
                pattern = String.Format("({0})", pattern.Replace(";", ")|("));
                pattern = string.Format("^({0})$", pattern);

                this._excludeRegEx = new Regex(pattern, RegexOptions.IgnoreCase);
            }

            return this._excludeRegEx;
        }
    }
}
