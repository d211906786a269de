/*
 * Defines a trigger that runs a configured process and can fire on its exit code, on a text or
 * regular-expression match in its output, or on file-system changes, in any mix. The Get*
 * overrides give the BaseRunProcessTrigger base its settings, and TestExitCode, TestOutput and
 * SetFileSystemResult report each check's result back to it. TestExitCode keeps the combined
 * output and exit code in a field read through LastProcessOutput. BeforeTest rejects a setup with
 * every check off. CaptureOutput copies none, all, or regex-selected parts of the output into the
 * trigger output.
 */
using System;
using System.Text.RegularExpressions;
using SolviRia.FinalBuilderServer.ServerAPI;
using SolviRia.FinalBuilderServer.Triggers.Output;

namespace SolviRia.FinalBuilderServer.Triggers
{
	[Serializable]
	[DisplayName("Run Process Trigger")]
	[ControlPath("./TriggerControls/ucRunProcessTrigger.ascx")]
	[UntrustedPluginAttribute]
	public class RunProcessTrigger : BaseRunProcessTrigger
	{
		/// <summary>
		/// Selects what CaptureOutput copies: None adds nothing, All adds the whole output as one
		/// message, and Filtered adds one message for each named group of CaptureFilter that
		/// captured text.
		/// </summary>
		public enum OutputCaptureMode
		{
			None,
			All,
			Filtered,
		}

		public OutputCaptureMode CaptureMode { get; set; }
		public string CaptureFilter { get; set; }

		public string Executable { get; set; }
		public string Arguments { get; set; }
		public string WorkingDirectory { get; set; }
		public bool CheckOutput { get; set; }
		public bool MatchRegularExpression { get; set; }
		public bool TriggerOnNotFound { get; set; }
		public string OutputMatchString { get; set; }
		public bool CheckExitCode { get; set; }
		public String ExitCodeRange { get; set; }
		/// <summary>
		/// Kept unsigned because GetTimeout returns uint; the Timeout property casts both ways to
		/// expose it as an int.
		/// </summary>
		private uint timeout;
		public int Timeout
		{
			get { return(int)timeout; }
		   set { timeout = (uint)value; }
		}
		public bool CheckFileSystem { get; set; }
		public string MonitorFilePath { get; set; }
		public bool RecursiveMonitor { get; set; }
		/// <summary>
		/// Written by TestExitCode on each run as the process output followed by a line giving the
		/// exit code; it is null until the first run.
		/// </summary>
		private string _lastOutput;
		public string LastProcessOutput
		{
			get { return _lastOutput; }
		}
	   
		public bool VerboseLogging { get; set; }

		protected override string GetArguments()
		{
			return Arguments;
		}

		protected override bool GetCheckFileSystem()
		{
			return CheckFileSystem;
		}

		protected override string GetExecutable()
		{
			return Executable;
		}

		protected override string GetFileSpec()
		{
			return MonitorFilePath;
		}

		protected override bool GetRecurse()
		{
			return RecursiveMonitor;
		}

		protected override string GetWorkingDir()
		{
			return WorkingDirectory;
		}

		protected override uint GetTimeout()
		{
			return timeout;
		}

		/// <summary>
		/// String.Format runs only when VerboseLogging is set, so when logging is off nothing is
		/// formatted or logged.
		/// </summary>
		private void VerboseLog(string message, params object[] args)
		{
			if (VerboseLogging)
				LogEntry(String.Format(message, args), Logging.EntryType.Information);
		}

		protected override string GetAutomaticDescription(ProjectCollection projects)
		{
			return String.Format("Execute \"{0}{1}{2}\"", Executable, string.IsNullOrEmpty(Arguments) ? String.Empty : " ", Arguments);
		}

		protected override void AfterTest(bool didTrigger)
		{
			base.AfterTest(didTrigger);
		}

		protected override void BeforeTest()
		{
			base.BeforeTest();

			// Refuses to run when all three checks are off, because such a run has nothing that
			// could fire the trigger.
			if (!CheckOutput && !CheckExitCode && !GetCheckFileSystem())
			{
				throw new TriggerException("Could not run process to test trigger : At least one out of output parsing, exit code checking, and file system monitoring must be enabled.");
			}
		}

		protected override bool TestExitCode(int exitCode, string processOutput)
		{
			// Recorded before the CheckExitCode test so LastProcessOutput and the verbose log
			// reflect every run, even when exit codes are ignored.
			_lastOutput = String.Format("{0}\r\n\r\nProcess terminated with exit code: {1}",
				processOutput, exitCode);
			VerboseLog("Output from {0} {1}:\r\n{2}", Executable, Arguments, _lastOutput);

			if (!CheckExitCode) return false;

			// Tokens are tried in order and the first match fires; e.g. with "-23,23->25,40" and
			// exit code 24, "-23" fails and "23->25" succeeds. A malformed token throws only if it
			// is reached.
			string[] tokens = ExitCodeRange.Split(',');

			foreach (var token in tokens)
			{
				if (CheckExitCodeToken(token, exitCode))
				{
					VerboseLog("Exit Code : Triggering");
					return true;
				}
			}

			VerboseLog("Exit Code : Not Triggering");
			return false;
		}

		// Exit code parser supports a comma delimited list of ranges.
		// eg -23,23->25,40,70->
		//    Specifying only a number will do a simple int.Parse(range) == exitCode
		//    The arrow (->) character means "<=>" each part is optional .
		//    When only one part, it is always the comparison value.
		private static bool CheckExitCodeToken(string token, int exitCode)
		{
			// RemoveEmptyEntries drops the empty side of an open range, so "->5" and "5->" each
			// give one part and the token's first two characters tell them apart; "->" alone gives
			// no parts and falls through to the throw.
			if (token.Contains("->"))
			{
				string[] parts = token.Split(new string[]{"->"}, StringSplitOptions.RemoveEmptyEntries);
				if (parts.Length == 1)
				{
					int i;
					if (Int32.TryParse(parts[0], out i))
					{
						// A leading arrow sets an upper bound, so "->5" fires for exit codes up to
						// 5. A trailing arrow sets a lower bound, so "5->" fires for 5 and above.
						// Both bounds are inclusive.
						return token[0] == '-' && token[1] == '>' ? i >= exitCode : i <= exitCode;
					}
				}
				else if (parts.Length == 2)
				{
					int min, max;
					if (Int32.TryParse(parts[0], out min) && Int32.TryParse(parts[1], out max))
					{
						// Inclusive at both ends: "23->25" fires for 23, 24 and 25.
						return exitCode >= min && exitCode <= max;
					}
				}

				throw new Exception("Could not parse exit code range " + token);
			}

			int comp;
			// A token without an arrow must equal the exit code. Int32.TryParse with default
			// styles accepts surrounding whitespace, so "1, 2" parses both tokens.
			if (Int32.TryParse(token, out comp))
			{
				return comp == exitCode;
			}
			
			throw new Exception(string.Format("Could not parse exit code comparison value '{0}", token));
		}

		protected override bool TestOutput(string processOutput, out ITriggerOutput output)
		{
			// A fresh, empty TextTriggerOutput is handed back on every call, whether or not the
			// output is checked.
			output = new TextTriggerOutput();
			
			if (CheckOutput)
			{
				// OutputMatchString is used as a regex pattern or as a case-sensitive plain
				// substring, depending on MatchRegularExpression.
				bool matches = MatchRegularExpression ?
					Regex.IsMatch(processOutput, OutputMatchString) :
					processOutput.Contains(OutputMatchString);

				VerboseLog("{0} {1}: {2}", MatchRegularExpression ? "Regular expression" : "String",
					matches ? "matches" : "does not match", 
					matches == TriggerOnNotFound ? "Not Triggering" : "Triggering");

				// TriggerOnNotFound inverts the result: with it set, output lacking the match
				// fires the trigger and output containing it does not.
				return TriggerOnNotFound ? !matches : matches;
			}
			return false;
		}

		protected override void SetFileSystemResult(bool result)
		{
			base.SetFileSystemResult(result);
			VerboseLog("File Modifications : {0}", result ? "Found" : "Not Found");
		}

		protected override void CaptureOutput(string processOutput, ref ITriggerOutput output)
		{
			// output may have already been assigned (when scanning file system).
			output = output ?? new TextTriggerOutput();
	
			// An output object created earlier, for example by the file-system scan, is appended
			// to rather than replaced. With None, or with Filtered and an empty filter, it gets no
			// new messages.
			if (CaptureMode == OutputCaptureMode.All)
			{
				output.Messages.Add(processOutput);
				return;
			}

			if (CaptureMode == OutputCaptureMode.Filtered && !string.IsNullOrEmpty(CaptureFilter))
			{
				CatpureFilteredOutput(processOutput, CaptureFilter, output);
			}
		}

		/// <summary>
		/// Applies the filter case-insensitively, with ^ and $ matching at line breaks, to its
		/// first match only. Each named group with captures in that match becomes one message: the
		/// group name, then each capture on a tab-indented line. For example, filter
		/// "(?&lt;err&gt;error \d+)" on "error 12" gives "err:" followed by a tab and "error 12".
		/// </summary>
		private static void CatpureFilteredOutput(string processOutput, string filter, ITriggerOutput output)
		{
			if(string.IsNullOrEmpty(processOutput))
				return;
			if (string.IsNullOrEmpty(filter))
				throw new ArgumentNullException("filter");
			if (output == null)
				throw new ArgumentNullException("output");
			
			try
			{
				var searchObject = new Regex(
					filter, 
					RegexOptions.IgnoreCase | RegexOptions.Multiline
					);

				var miniMatch = searchObject.Match(processOutput);
				string[] components = searchObject.GetGroupNames();
				foreach (var component in components)
				{
					int num;
					// GetGroupNames lists unnamed groups, including whole-match group 0, by
					// number; these are skipped, so only named groups are reported.
					if (int.TryParse(component, out num))
					{
						continue;
					}
					var oGroup = miniMatch.Groups[component];
					// A group that took no part in the match has no captures and adds no message,
					// as do all groups when the match failed outright.
					if (oGroup == null || oGroup.Captures.Count <= 0)
					{
						continue;
					}
					var sb = new System.Text.StringBuilder();
					sb.AppendLine(component + ":");
					foreach (var c in oGroup.Captures)
					{
						sb.AppendLine("\t" + ((Capture)c).Value);
					}
					output.Messages.Add(sb.ToString());
				}
			}
			catch (Exception ex)
			{
				// An invalid pattern or a matching failure becomes an output message instead of
				// failing the trigger.
				output.Messages.Add(string.Format("Error: Could not parse process output using filter: '{0}'. {1}", filter, ex.Message));
			}
		}
	}
}
