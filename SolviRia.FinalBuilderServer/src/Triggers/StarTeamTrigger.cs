/*
 * Monitors a StarTeam server by running the stcmd client's hist command and treating revisions
 * dated after the comparison time as modified files. GetExecutable, GetArguments and GetWorkingDir
 * supply the command line, and TestExitCode turns any non-zero exit into an error.
 * GetModifiedFiles parses the output with StarTeamOutputParser under the configured culture. When
 * GetLatestOnTrigger is set, the Triggered handler checks out files after a fire, using the same
 * connection options. The client path is either configured or looked up in the registry.
 */
using System.Collections.Generic;
using System.IO;
using System;
using System.Globalization;
using System.Text;
using Microsoft.Win32;
using SolviRia.FinalBuilderServer.ProcessRunner;
using SolviRia.FinalBuilderServer.ServerAPI;
using SolviRia.FinalBuilderServer.Management;
using SolviRia.FinalBuilderServer.Triggers.Output;

namespace SolviRia.FinalBuilderServer.Triggers
{
	[Serializable]
	[DisplayName("Borland StarTeam Trigger")]
	[ControlPath("./TriggerControls/ucStarTeamTrigger.ascx")]
	public class StarTeamTrigger : BaseVersionControlTrigger
	{
		public string STCMDPath { get; set; }
		public string ProjectPath { get; set; }
		public string Username { get; set; }
		/// <summary>
		/// Holds the password as produced by EncryptionHelper.EncryptString; SetPassword fills it,
		/// and GetSTCMDPathArgument decrypts it for the command line.
		/// </summary>
		public string Token { get; set; }
		public string Server { get; set; }
		public int Port { get; set; }
		public string WorkingDir { get; set; }

		public enum OverrideMode
		{
			None,
			ViewWorkingDir,
			FolderWorkingDir,
		}
		public OverrideMode OverrideWorkingDir { get; set; }
		public bool OnlyNotCurrent { get; set; }
		public bool Recurse { get; set; }
		public bool GetLatestOnTrigger { get; set; }
		public string FileSpec { get; set; }
		public string Culture { get; set; }

		public void SetPassword(string p)
		{
			Token = EncryptionHelper.EncryptString(p);
		}

		public StarTeamTrigger()
		{
			FileSpec = "*.*";
			Recurse = true;
			OnlyNotCurrent = true;
			OnTriggered += Triggered;
		}

		public override object Clone()
		{
			// A handler carried over from this instance would call the original object's
			// Triggered, so it is swapped for the clone's own handler.
			StarTeamTrigger result = (StarTeamTrigger)base.Clone();
			result.OnTriggered -= Triggered;
			result.OnTriggered += result.Triggered;
			return result;
		}

		protected override FileModificationItem[] GetModifiedFiles(string processOutput)
		{
			var items = new List<FileModificationItem>();
			DateTime comparisonTime = GetComparisonDateTime();

			CultureInfo starteamCulture = CreateCultureInfo(Culture);

			var starTeamOutputParser = new StarTeamOutputParser(processOutput, starteamCulture);
			foreach (var oBlock in starTeamOutputParser.Blocks)
			{
				foreach (var revision in oBlock.Revisions)
				{
					// Only revisions strictly later than the comparison time count; a revision
					// dated exactly at that time is treated as already seen.
					if (revision.Date > comparisonTime)
					{
						items.Add(revision.Item);
					}
				}
			}

			return items.ToArray();
		}

		protected override string GetExecutable()
		{
			// Only a null STCMDPath falls back to registry detection, which can itself return
			// null; an empty string is passed on as is.
			return STCMDPath ?? AutodetectSTCMD();
		}

		private string GetCommonSTCMDOptions()
		{
			var command = new StringBuilder();

			command.Append("-nologo -x ");

			if (Recurse)
			{
				command.Append("-is ");
			}

			if (OverrideWorkingDir != OverrideMode.None && string.IsNullOrEmpty(WorkingDir))
			{
				throw new TriggerException("Trigger is set to override working directory, but no working directory is set.");
			}

			switch (OverrideWorkingDir)
			{
				case OverrideMode.FolderWorkingDir:
					// A trailing backslash is trimmed because, under the usual Windows argument
					// parsing, a backslash just before the closing quote would escape that quote.
					command.AppendFormat(@"-fp ""{0}"" ", WorkingDir.TrimEnd('\\'));
					break;
				case OverrideMode.ViewWorkingDir:
					command.AppendFormat(@"-rp ""{0}"" ", WorkingDir.TrimEnd('\\'));
					break;
				default:
					break;
			}
			return command.ToString();
		}

		private string GetSTCMDPathArgument()
		{
			string password = EncryptionHelper.DecryptPlainString(Token);
			string computedProjectPath = ProjectPath.TrimStart('/');
			// Produces "user":"password"@"server:port/path" and leaves out ":port" when Port is 0.
			// For example, Server st1, Port 49201 and ProjectPath "/Proj/View" give
			// st1:49201/Proj/View, with the leading slash removed so it is not doubled.
			return String.Format("\"{0}\":\"{1}\"@\"{2}{3}/{4}\"", Username, password, Server,
				Port != 0 ? ":" + Port : "", computedProjectPath);
		}

		protected override string GetArguments()
		{
			var command = new StringBuilder();

			command.Append("hist -stop ");
			command.Append(GetCommonSTCMDOptions());
			if (OnlyNotCurrent)
			{
				command.Append("-filter IO ");
			}

			command.AppendFormat("-p {0} ", GetSTCMDPathArgument());
			if (String.IsNullOrEmpty(FileSpec))
			{
				// An empty FileSpec is replaced by *.* and stored back on the property.
				FileSpec = "*.*";
			}
			command.AppendFormat("\"{0}\"", FileSpec);
			return command.ToString();
		}

		protected override string GetWorkingDir()
		{
			if (!string.IsNullOrEmpty(WorkingDir))
				return WorkingDir;
			return base.GetWorkingDir();
		}

		protected override string GetAutomaticDescription(ProjectCollection projects)
		{
			return String.Format("Monitor {0}{1}/{2}", Server, Port != 0 ? ":" + Port : "", ProjectPath);
		}

		protected override bool TestExitCode(int exitCode, string processOutput)
		{
			if (exitCode != 0)
			{
				// The client output travels as the inner exception's message, so it is kept with
				// the failure.
				throw new TriggerException("StarTeam Client failed with exit code " + exitCode,
					new TriggerException(processOutput));
			}

			return base.TestExitCode(exitCode, processOutput);
		}

		private void Triggered(object sender, EventArgs e)
		{
			if (GetLatestOnTrigger)
			{
				try
				{
					// Uses the same connection options as the hist query. A non-zero exit is
					// thrown and then wrapped again by the catch below, so the client output ends
					// up on the inner exception.
					var process = new Win32Process
					{
						ExecutableFile = GetExecutable(),
						WorkingDirectory = GetWorkingDir(),
						Arguments = String.Format(@"co {0} -ts -q -f NCO -p {1} ""{2}""",
							GetCommonSTCMDOptions(), GetSTCMDPathArgument(), FileSpec ?? "*.*")
					};
					process.Start();
					process.WaitForExit();

					if (process.ExitCode != 0)
					{
						throw new TriggerException(process.StandardOutput + process.StandardError);
					}
				}
				catch (Exception exception)
				{
					throw new TriggerException("Failed to Get Latest when Triggering", exception);
				}
			}
		}

		/// <summary>
		/// Searches HKLM for the vendor key, trying the Wow6432Node view first, and then for the
		/// cross-platform client key before the older StarTeam key. Among numeric subkey names the
		/// highest version wins. STCMD.exe in the directory of that version's Path value is
		/// returned if the file exists. A missing key returns null.
		/// </summary>
		public static string AutodetectSTCMD()
		{
			// Find stcmd.exe. Easy to find if invoked from command line
			//      due to environment setup.exe, but hard since it's not in path.
			RegistryKey borland = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Wow6432Node\Borland") ??
			                      Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Borland");

			if (borland == null)
			{
				return null;
			}

			RegistryKey starteam = borland.OpenSubKey(@"StarTeam Cross-Platform Client") ??
			                       borland.OpenSubKey(@"StarTeam");
			try
			{
				if (starteam == null)
				{
					return null;
				}

				RegistryKey stcmd = null;

				// Find highest version.
				decimal topVersion = new decimal(0);
				foreach (string version in starteam.GetSubKeyNames())
				{
					decimal thisVersion;
					if (decimal.TryParse(version, out thisVersion) && thisVersion > topVersion)
					{
						stcmd = starteam.OpenSubKey(version);
						topVersion = thisVersion;
					}
				}

				if (stcmd == null)
				{
					return null;
				}

				try
				{
					var path = stcmd.GetValue(@"Path", null) as string;
					path = Path.Combine(Path.GetDirectoryName(path), "STCMD.exe");

					return File.Exists(path) ? path : null;
				}
				finally
				{
					if (stcmd != null)
					{
						stcmd.Close();
					}
				}
			}
			finally
			{
				if (starteam != null)
				{
					starteam.Close();
				}
				if (borland != null)
				{
					borland.Close();
				}
			}
		}

		/// <summary>
		/// An empty setting uses the server's current culture. A non-empty name is looked up with
		/// GetCultureInfo, which throws for an unknown name.
		/// </summary>
		private static CultureInfo CreateCultureInfo(string culture)
		{
			return !String.IsNullOrEmpty(culture)
			       	? CultureInfo.GetCultureInfo(culture)
			       	: CultureInfo.CurrentCulture;
		}
	}
}
