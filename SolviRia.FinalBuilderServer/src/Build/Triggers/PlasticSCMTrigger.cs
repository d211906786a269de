/*
 * Polls a Plastic SCM workspace through the cm client and turns its changeset log into file
 * modification items for the build server. BeforeTest runs a `find revision` query for revisions
 * newer than the comparison time, optionally limited to one branch, and stores their changeset ids
 * in _changsetIdList. GetExecutable, GetWorkingDir and GetArguments describe a `log` command whose
 * output is shaped by an XML template. GetModifiedFiles then parses that output and keeps only
 * changesets whose ids are in the list, so it depends on BeforeTest having filled the list; with
 * an empty list every changeset that has an id is skipped. When OnTriggered is raised and IsUpdate
 * is set, the workspace is updated with cm.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Text.RegularExpressions;
using System.IO;
using System.Xml;

using SolviRia.FinalBuilderServer.ServerAPI;
using SolviRia.FinalBuilderServer.Triggers;
using SolviRia.FinalBuilderServer.Triggers.Output;
using SolviRia.FinalBuilderServer.ProcessRunner;
using Microsoft.Win32;
using System.Globalization;
using SolviRia.FinalBuilderServer.Management;

namespace SolviRia.FinalBuilderServer.Build.Triggers
{
    [Serializable]
    [ControlPath("./TriggerControls/ucPlasticSCMTrigger.ascx")]
    [DisplayName("Plastic SCM Trigger")]
    public class PlasticSCMTrigger : BaseVersionControlTrigger
    {
        /// <summary>
        /// Template passed to `cm log --csFormat`, so each changeset is printed as one
        /// &lt;revision&gt; element with changeset, branch, owner, comment and items children. It
        /// is inserted as an AppendFormat argument, so its brace placeholders are not read as
        /// format items. The log is a series of sibling elements with no single root, which is why
        /// GetModifiedFiles wraps it before parsing.
        /// </summary>
        const string _xmlFormatString = "<revision><changeset>{changesetid}</changeset><branch>{branch}</branch><owner>{owner}</owner><comment>{comment}</comment><items>{items}</items></revision>";

        /// <summary>
        /// Changeset ids found by the date query in BeforeTest. The list is cleared at the start of
        /// each BeforeTest and never holds duplicates or empty ids. GetFileModificationList drops
        /// every logged changeset whose id is not here.
        /// </summary>
        private readonly List<string> _changsetIdList = new List<string>();

        public PlasticSCMTrigger()
        {
            // Subscribed in the constructor, so the workspace update below runs each time this
            // instance raises OnTriggered.
            this.OnTriggered += new EventHandler(PlasticSCMTrigger_OnTriggered);
        }

        public string Workspace { get; set; }

        public string ExecutablePath { get; set; }

        public bool IsSpecificBranch { get; set; }

        public string SpecifiedBranch { get; set; }

        public bool IsUpdate { get; set; }

        public bool IsForcedUpdate { get; set; }

        /// <summary>
        /// The PlasticSCM Client Executable', (cm.exe) is run when the trigger has fired. 
        /// The 'Is Update' property determines whether the local workspace is updated (synchronised)
        /// to the latest changset. 
        /// <para>If the property 'Is Forced Update' is checked then we use the '--forced' option.</para>
        /// </summary>
        /// <param name="sender">Sender of the event</param>
        /// <param name="e">Standard passed event arguments for the PlasticSCM Trigger</param>
        private void PlasticSCMTrigger_OnTriggered(object sender, EventArgs e)
        {
            if (this.IsUpdate)
            {
                StringBuilder argsBuilder = new StringBuilder();
                // The "." refers to the process working directory, which CreateProcess is given as
                // Workspace, so the whole workspace is updated.
                argsBuilder.Append("update . ");
                if (this.IsForcedUpdate) { argsBuilder.Append("--forced "); }

                Win32Process proc = this.CreateProcess(ExecutablePath, Workspace, argsBuilder.ToString());
                proc.Start();
                proc.WaitForExit();

                // A non-zero exit aborts with cm's standard output in the message; a zero exit is
                // taken as success without reading the output.
                if (proc.ExitCode != 0)
                    throw new TriggerException(String.Format("Could not update the local workspace. {0}", proc.StandardOutput));                
            }
        }

        /// <summary>
        /// Null or empty output returns an empty array. Otherwise the text is escaped, wrapped and
        /// parsed as XML. Any exception from escaping, parsing or filtering is replaced by a
        /// TriggerException that carries the output, so callers see one exception type.
        /// </summary>
        protected override FileModificationItem[] GetModifiedFiles(string processOutput)
        {
            List<FileModificationItem> items = new List<FileModificationItem>();
            StringBuilder xmlOutput = new StringBuilder();
            try
            {
                if (!string.IsNullOrEmpty(processOutput))
                {
                    //First preprocess the output to escape any invalid xml characters.
                    processOutput = EscapeXmlCharacters(processOutput);

                    // The synthetic <plastic> root turns the sibling <revision> elements into one
                    // well-formed document; without it LoadXml rejects more than one top-level
                    // element.
                    xmlOutput.Append("<plastic>");                    
                    xmlOutput.Append(processOutput);
                    xmlOutput.Append("</plastic>");

                    XmlDocument revisionDoc = new XmlDocument();
                    // With no resolver, LoadXml does not fetch external DTDs or entities
                    // referenced by the output.
                    revisionDoc.XmlResolver = null;
                    revisionDoc.LoadXml(xmlOutput.ToString());                    

                    //get all the 'Revision' items from our parsed doc
                    XmlNodeList revisions = revisionDoc.SelectNodes("/plastic/revision");

                    items.AddRange(GetFileModificationList(revisions));
                }
            }
            catch (Exception)
            {
                throw new TriggerException(String.Format("Output from Plastic SCM was in unexpected format. {0}", processOutput));
            }
            return items.ToArray();
        }

        protected override string GetExecutable()
        {
            // Both checks run before any process is started, so a missing or wrong path fails with
            // a specific message instead of a process error.
            if (String.IsNullOrEmpty(this.ExecutablePath))
                throw new TriggerException("No path has been specified for the Plastic SCM client executable (cm.exe).");

            if (!File.Exists(this.ExecutablePath))
                throw new TriggerException(String.Format("The path '{0}' to the Plastic SCM client executable is not valid.", this.ExecutablePath));

            return this.ExecutablePath;
        }

        protected override string GetWorkingDir()
        {
            // Only an empty value is rejected here; whether the folder exists is left to the cm
            // process.
            if (string.IsNullOrEmpty(this.Workspace))
                throw new TriggerException("The value provided for Workspace is empty.");

            return this.Workspace;
        }

        protected override string GetArguments()
        {
            // The log command has no date or branch filter of its own. Narrowing to recent
            // changesets happens afterwards through the ids that BeforeTest collects.
            StringBuilder argStrBuilder = new StringBuilder();

            // request the changeset log using the xml format string.
            argStrBuilder.AppendFormat("log --csFormat=\"{0}\"", _xmlFormatString);

            return argStrBuilder.ToString();
        }

        protected override string GetAutomaticDescription(ProjectCollection projects)
        {
            // The same condition BeforeTest uses to add a branch filter, so the description names
            // a branch only when the query is restricted to it.
            if (this.IsSpecificBranch && !string.IsNullOrEmpty(this.SpecifiedBranch))
            {
                return string.Format("Monitoring branch '{0}' on workspace '{1}'", this.SpecifiedBranch, this.Workspace);
            }
            else
            {
                return string.Format("Monitoring workspace '{0}'", this.Workspace);
            }
        }

        protected override void BeforeTest()
        {
            // Cleared before anything else so ids from an earlier poll cannot let old changesets
            // through if this poll fails partway.
            _changsetIdList.Clear();

            base.BeforeTest();

            // The invariant culture with an explicit pattern gives year-month-day order, a 24-hour
            // clock and ':' separators whatever the server's regional settings are.
            String propDate = String.Format(CultureInfo.InvariantCulture.DateTimeFormat, "{0:yyyy-MM-dd HH:mm:ss}", GetComparisonDateTime());

            StringBuilder argstrBuilder = new StringBuilder(); 
            // Builds a query of the form `find revision where date > '<time>' [and branch =
            // '<branch>'] --xml`. The branch value is inserted as it stands inside single quotes;
            // CheckBranchNameFormat can be called to normalise it.
            argstrBuilder.AppendFormat("find revision where date > '{0}' ", propDate);
            if (this.IsSpecificBranch && !string.IsNullOrEmpty(this.SpecifiedBranch))
            {
                argstrBuilder.AppendFormat("and branch = '{0}' ", this.SpecifiedBranch);
            }
            argstrBuilder.Append("--xml");

            Win32Process proc = this.CreateProcess(this.GetExecutable(), this.GetWorkingDir(), argstrBuilder.ToString());

            proc.Start();
            proc.WaitForExit();

            // A failed query stops the poll, so GetModifiedFiles never runs against a stale or
            // empty id list from this step.
            if (proc.ExitCode != 0)
            {
                throw new TriggerException(String.Format("Could not get changeset values. {0}", proc.StandardOutput));
            }
            // Empty output leaves the id list empty, so every changeset with an id is later
            // filtered out and no modifications are reported.
            if (!string.IsNullOrEmpty(proc.StandardOutput))
            {
                this.ProccessChangeSetOutput(proc.StandardOutput);
            }
        }

        /// <summary>
        /// Normalises SpecifiedBranch in place. A name not starting with "br:/" or "/" gets "br:/"
        /// in front: "main" becomes "br:/main", while "/main" and "br:/main" are unchanged. When
        /// branch filtering is off or the name is empty, SpecifiedBranch is set to the empty
        /// string.
        /// </summary>
        public void CheckBranchNameFormat()
        {
            if (this.IsSpecificBranch && !string.IsNullOrEmpty(this.SpecifiedBranch))
            {
                var branchName = this.SpecifiedBranch;
                if (!(branchName.StartsWith("br:/", StringComparison.Ordinal) | branchName.StartsWith("/", StringComparison.Ordinal)))
                {
                    SpecifiedBranch = "br:/" + branchName;
                }
            }
            else
            {
                SpecifiedBranch = string.Empty;
            }
        }

        /// <summary>
        /// Reads the XML from the `find revision` query, which uses the root PLASTICQUERY with
        /// REVISION children. The XPath names are upper case because XPath matching is
        /// case-sensitive. Several revisions in one changeset add its id only once. Any parse
        /// failure becomes a TriggerException that includes the raw data.
        /// </summary>
        private void ProccessChangeSetOutput(string changesetData)
        {
            try
            {
                //the output from stdOut is the xml string.                
                XmlDataDocument changesetDoc = new XmlDataDocument();
                // No resolver, so nothing referenced from the query output is fetched while
                // loading.
                changesetDoc.XmlResolver = null;
                changesetDoc.LoadXml(changesetData);

                //get all the 'Revision' items from our parsed doc
                XmlNodeList revisions = changesetDoc.SelectNodes("/PLASTICQUERY/REVISION");

                foreach (XmlNode revisionChild in revisions)
                {

                    string strChangeSet = string.Empty;
                    //And Get the Changeset data. 
                    if (revisionChild.SelectSingleNode("CHANGESET") != null)
                    {
                        strChangeSet = revisionChild.SelectSingleNode("CHANGESET").InnerText;
                        if (!string.IsNullOrEmpty(strChangeSet) && !_changsetIdList.Contains(strChangeSet))
                        {
                            _changsetIdList.Add(strChangeSet);
                        }
                    }
                }
            }
            catch (Exception)
            {
                throw new TriggerException(String.Format("The Changeset output was in an unexpected format. {0}", changesetData));
            }
        }

        /// <summary>
        /// Turns each logged revision into file items. A revision whose changeset id is not in
        /// _changsetIdList is skipped; one with no changeset element at all is not filtered. Each
        /// item gets that revision's owner and comment.
        /// </summary>
        private List<FileModificationItem> GetFileModificationList(XmlNodeList revisionEntries)
        {
            List<FileModificationItem> items = new List<FileModificationItem>();

            foreach (XmlNode revisionEntry in revisionEntries)
            {
                string strChangeSet = string.Empty;
                string strOwner = string.Empty;
                string strComment = string.Empty;
                string strItemsList = string.Empty;

                //Get the Changeset data. 
                if (revisionEntry.SelectSingleNode("changeset") != null)
                {
                    strChangeSet = revisionEntry.SelectSingleNode("changeset").InnerText;
                    // Ignore changesets that are not in the list provided by the our BeforeTest method. 
                    // These are necessary as the CSFormat command does not allow us to filter by match before date.
                    if (!_changsetIdList.Contains(strChangeSet))
                    {
                        continue;
                    }
                }
                if (revisionEntry.SelectSingleNode("owner") != null)
                {
                    strOwner = revisionEntry.SelectSingleNode("owner").InnerText;
                }
                else
                {
                    strOwner = string.Empty;
                }
                // InnerText returns the comment with entities decoded, so angle brackets are
                // escaped again here before the text is stored on the items. Ampersands and quotes
                // stay decoded.
                if (revisionEntry.SelectSingleNode("comment") != null)
                {
                    strComment = revisionEntry.SelectSingleNode("comment").InnerText;

                    // Replace any invalid xml characters if found
                    strComment = strComment.Replace("<", "&lt;");
                    strComment = strComment.Replace(">", "&gt;");

                }
                if (revisionEntry.SelectSingleNode("items") != null)
                {
                    strItemsList = revisionEntry.SelectSingleNode("items").InnerText;
                    if (!string.IsNullOrEmpty(strItemsList))
                    {
                        // Matches entries made of optional whitespace, one action letter,
                        // whitespace, a lazily matched file name, then whitespace, '#' and digits.
                        // For "C /src/a b.cs #3" this gives ActionType "C", FileName "/src/a b.cs"
                        // and RevisionNumber "3"; the lazy name stops at the first " #digits".
                        Regex itemsRegEx = new Regex(@"\s*(?<ActionType>[A|C|I|M|R]{1})\s(?<FileName>.+?)\s\#(?<RevisionNumber>\d+)");

                        MatchCollection itemMatches = itemsRegEx.Matches(strItemsList);
                        FileModificationItem modificationItem;
                        foreach (Match itemMatch in itemMatches)
                        {
                            modificationItem = GetFileModificationItem(itemMatch);
                            // An item that Contains finds already in the list is skipped, so the
                            // first occurrence keeps its owner and comment. Attributes are set
                            // only on items that are actually added.
                            if (modificationItem != null && !items.Contains(modificationItem))
                            {
                                modificationItem.SetAttributeValue(FileModificationItemAttribute.Comment, strComment);
                                modificationItem.SetAttributeValue(FileModificationItemAttribute.User, strOwner);
                                items.Add(modificationItem);
                            }
                        }
                    }
                }
            }
            return items;
        }

        /// <summary>
        /// Returns null when the match is null or any of the three groups is empty. Otherwise it
        /// builds an item for the file name with its Action and Version attributes set.
        /// </summary>
        private static FileModificationItem GetFileModificationItem(Match itemMatch)
        {
            FileModificationItem modItem = null;

            string actionType = string.Empty;
            string fileName = string.Empty;
            string revisionNumber = string.Empty;

            if (itemMatch != null
                && !string.IsNullOrEmpty(itemMatch.Groups["ActionType"].Value)
                && !string.IsNullOrEmpty(itemMatch.Groups["FileName"].Value)
                && !string.IsNullOrEmpty(itemMatch.Groups["RevisionNumber"].Value))
            {
                actionType = itemMatch.Groups["ActionType"].Value;
                fileName = itemMatch.Groups["FileName"].Value;
                revisionNumber = itemMatch.Groups["RevisionNumber"].Value;

                modItem = new FileModificationItem(fileName);
                // The single letter becomes a word through GetActionName; a letter not handled
                // there leaves the Action attribute empty.
                modItem.SetAttributeValue(FileModificationItemAttribute.Action, GetActionName(actionType));
                modItem.SetAttributeValue(FileModificationItemAttribute.Version, revisionNumber);
            }

            return modItem;
        }

        /// <summary>
        /// Maps cm's one-letter change codes to words, case-insensitively because of ToUpper: "i"
        /// and "I" both give "Merged". Any other input gives an empty string.
        /// </summary>
        private static string GetActionName(string shortActionName)
        {
            string actionName = string.Empty;
            switch (shortActionName.ToUpper())
            {
                case "A":
                    actionName = "Added";
                    break;
                case "C":
                    actionName = "Changed";
                    break;
                case "I":
                    actionName = "Merged";
                    break;
                case "M":
                    actionName = "Moved";
                    break;
                case "R":
                    actionName = "Removed";
                    break;
                default:
                    actionName = string.Empty;
                    break;
            }
            return actionName;
        }

        private static string EscapeXmlCharacters(string processOutput)
        {
            if (!string.IsNullOrEmpty(processOutput))
            {
                // Comment text is escaped in full, because cm writes it raw. Each match is then
                // replaced in the whole output, so the same text elsewhere, such as in a path, is
                // escaped too. '.' crosses newlines, so a comment that spans lines is matched
                // whole. Bare ampersands left in other fields are escaped after the loop.
                Regex commentRegEx = new Regex("<comment>\\r?\\n?\\s*(?<commentString>.*?)\\r?\\n?\\s*</comment>", RegexOptions.Singleline);
                MatchCollection commentMatches = commentRegEx.Matches(processOutput);

                foreach (Match commentMatch in commentMatches)
                {
                    string strComment = string.Empty;
                    string strCommentReplacement = string.Empty;

                    // Empty comments are skipped, since replacing an empty string is not allowed
                    // and there is nothing to escape.
                    if (!string.IsNullOrEmpty(commentMatch.Groups["commentString"].Value))
                    {
                        strComment = commentMatch.Groups["commentString"].Value;
                        strCommentReplacement = strComment;

                        // The ampersand goes first so that entities produced by the later
                        // replacements are not escaped again: "a<b" becomes "a&lt;b", whereas
                        // doing '&' last would give "a&amp;lt;b".
                        strCommentReplacement = strCommentReplacement.Replace("&", "&amp;");
                        strCommentReplacement = strCommentReplacement.Replace("<", "&lt;");
                        strCommentReplacement = strCommentReplacement.Replace(">", "&gt;");
                        strCommentReplacement = strCommentReplacement.Replace("'", "&apos;");
                        strCommentReplacement = strCommentReplacement.Replace("\"", "&quot;");

                        processOutput = processOutput.Replace(strComment, strCommentReplacement);
                    }
                }

                // Escape any remaining ampersand that does not already start an entity.
                processOutput = Regex.Replace(processOutput, "&(?!(amp|lt|gt|apos|quot);)", "&amp;");
            }
            else
            {
                // A null input is returned as an empty string, so callers never receive null.
                processOutput = string.Empty;
            }
            return processOutput;
        }
    }
}
