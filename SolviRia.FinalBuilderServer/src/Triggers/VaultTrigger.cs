/*
 * Watches a Vault repository path for changes by running the Vault command-line client. The
 * overrides give the base version-control trigger the executable from VaultExePath and a "history"
 * command built from the connection settings and a comparison date. GetModifiedFiles turns the
 * client's XML output back into changed items. ParseVaultOutput and CheckForErrors turn malformed
 * or error-bearing output into TriggerExceptions. When the trigger fires and GetLatest is set, the
 * same connection arguments run a "get" of the path.
 */
using System;
using System.Collections.Generic;
using SolviRia.FinalBuilderServer.ServerAPI;
using SolviRia.FinalBuilderServer.Triggers.Output;
using SolviRia.FinalBuilderServer.Management;
using System.Xml;
using SolviRia.FinalBuilderServer.ProcessRunner;
using Microsoft.Win32;
using System.IO;

namespace SolviRia.FinalBuilderServer.Triggers
{
	[Serializable, ControlPath("./TriggerControls/ucVaultTrigger.ascx")]
	[DisplayName("Vault Trigger")]
	public class VaultTrigger : BaseVersionControlTrigger
	{
		#region Public Properties

		public string Host
		{
			get;
			set;
		}

		public bool UseSSL
		{
			get;
			set;
		}

		public bool GetLatest
		{
			get;
			set;
		}

		public string Username
		{
			get;
			set;
		}

		#region Encrypted Password Properties

		/// <summary>
		/// Holds the password in encrypted form. SetPassword writes it, and GetPassword decrypts it
		/// only when a Username is set, otherwise returning an empty string.
		/// </summary>
		public string Token
		{
			get;
			set;
		}

		private string GetPassword()
		{
			if (String.IsNullOrEmpty(Username))
				return string.Empty;
			else
				return EncryptionHelper.DecryptPlainString(Token);
		}

		public void SetPassword(string value)
		{
			Token = EncryptionHelper.EncryptString(value);
		}

		#endregion

		public string Repository
		{
			get;
			set;
		}

		public string RepositoryPath
		{
			get;
			set;
		}

		public bool Recursive
		{
			get;
			set;
		}

		private string _vaultexepath;
		/// <summary>
		/// Autodetects on read while no path is set. A null result leaves the field empty, so
		/// detection runs again on the next read.
		/// </summary>
		public string VaultExePath
		{
			get
			{
				if (String.IsNullOrEmpty(_vaultexepath))
				{
					_vaultexepath = AutodetectVaultExe();
				}
				return _vaultexepath;
			}
			set { _vaultexepath = value; }
		}

		#endregion

		public VaultTrigger()
		{
			OnTriggered += VaultTrigger_OnTriggered;
		}

		protected override void BeforeTest()
		{
			base.BeforeTest();
			SetConcurrencyLock(Repository);
		}

		public override object Clone()
		{
			VaultTrigger result = (VaultTrigger)base.Clone();
			// Moves OnTriggered from this instance's handler to the clone's own, so a Get Latest
			// uses the clone's settings.
			result.OnTriggered -= VaultTrigger_OnTriggered;
			result.OnTriggered += result.VaultTrigger_OnTriggered;
			return result;
		}

		#region Vault Executable Processing

		public static string AutodetectVaultExe()
		{
			// Tries the native registry view first, then Wow6432Node, where keys of 32-bit
			// programs appear on 64-bit Windows. Returns null when neither key is found or
			// vault.exe is not in the install folder.
			RegistryKey key = Registry.LocalMachine.OpenSubKey("SOFTWARE\\SourceGear\\Vault Client");
			try
			{
				if ((key == null) || (key.GetValue("InstallDir") == null))
					key = Registry.LocalMachine.OpenSubKey("SOFTWARE\\Wow6432Node\\SourceGear\\Vault Client");
				if (key != null)
				{
					string installDir = key.GetValue("InstallDir") as String;
					string tempPath = Path.Combine(installDir, "vault.exe");

					if (File.Exists(tempPath))
						return tempPath;
				}
				return null;
			}
			finally
			{
				// Closes whichever key is held at the end.
				if (key != null)
				{
					key.Close();
				}
			}
		}


		#endregion

		protected override string GetAutomaticDescription(ProjectCollection projects)
		{
			string temp = string.Format("Monitoring \"{0}\" in {1} on {2}",
				RepositoryPath, Repository, Host);

			return temp;
		}

		protected override string GetExecutable()
		{
			return VaultExePath;
		}

		/// <summary>
		/// Formats only when at least one argument has non-empty text, so an unset option adds
		/// nothing. For example, Username "u" with an empty password still gives -user "u"
		/// -password "".
		/// </summary>
		private static string EmptyFormat(string format, params object[] args)
		{
			bool isEmpty = true;
			foreach (object item in args)
			{
				if (item != null && !String.IsNullOrEmpty(item.ToString()))
				{
					isEmpty = false;
					break;
				}
			}

			if (isEmpty)
				return String.Empty;

			return String.Format(format, args);
		}

		protected override string GetArguments()
		{
			// An empty path throws instead of building a command line.
			if (String.IsNullOrEmpty(RepositoryPath))
				throw new TriggerException("You need to specify a repository path to monitor for changes.");
			return String.Format("history {0} -begindate {1} \"{2}\"",
				GetBaseVaultArguments(),
				FormatVaultDate(GetComparisonDateTime()),
				RepositoryPath
				);
		}

		private static string FormatVaultDate(DateTime aDate)
		{
			// The "s" format gives the sortable pattern yyyy-MM-ddTHH:mm:ss with no time zone
			// suffix.
			return aDate.ToString("s");
		}

		private string GetBaseVaultArguments()
		{

			// Always five space-separated slots, so empty ones leave extra spaces. -norecursive is
			// added only when Recursive is false.
			return String.Format("{0} {1} {2} {3} {4}", EmptyFormat("-host \"{0}\"", Host),
												EmptyFormat("-user \"{0}\" -password \"{1}\"", Username, GetPassword()),
												EmptyFormat("-repository \"{0}\"", Repository),
												(UseSSL ? "-ssl" : String.Empty),
												(Recursive ? String.Empty : "-norecursive")
												);
		}

		protected override bool TestExitCode(int exitCode, string processOutput)
		{
			// A terminated run raises an error instead of reaching the base exit-code check.
			if (exitCode == Win32Process.TerminateExitCode)
				throw new TriggerException("Vault execution was terminated.");
			return base.TestExitCode(exitCode, processOutput);
		}

		protected override FileModificationItem[] GetModifiedFiles(string processOutput)
		{
			XmlDocument doc = ParseVaultOutput(processOutput);

			CheckForErrors(doc);

			XmlNode history = doc.SelectSingleNode("vault/history");

			if (history == null)
				throw new TriggerException("Invalid history output recieved from Vault. Node /vault/history not found but no error logged.");

			XmlNodeList items = history.SelectNodes("item");

			List<FileModificationItem> changed = new List<FileModificationItem>();

			// Each item with a name becomes one entry. actionString, version, comment and user are
			// copied only when present, and items without a name are skipped.
			foreach (XmlNode item in items)
			{
				XmlAttribute name = item.Attributes["name"];
				XmlAttribute action = item.Attributes["actionString"];
				XmlAttribute version = item.Attributes["version"];
				XmlAttribute user = item.Attributes["user"];
				XmlAttribute comment = item.Attributes["comment"];

				if (name != null)
				{
					FileModificationItem aMod = new FileModificationItem(name.Value);
					if (action != null)
						aMod.SetAttributeValue(FileModificationItemAttribute.Action, action.Value);
					if (version != null)
						aMod.SetAttributeValue(FileModificationItemAttribute.Version, version.Value);
					if (comment != null)
						aMod.SetAttributeValue(FileModificationItemAttribute.Comment, comment.Value);
					if (user != null)
						aMod.SetAttributeValue(FileModificationItemAttribute.User, user.Value);
					changed.Add(aMod);
				}
			}
			return changed.ToArray();
		}

		private static XmlDocument ParseVaultOutput(string vaultOutput)
		{
			XmlDocument doc = new XmlDocument();
			// With no resolver, external resources referred to in the output are not fetched while
			// loading.
			doc.XmlResolver = null;
			try
			{
				doc.Load(new StringReader(vaultOutput));
			}
			catch (XmlException e)
			{
				throw new TriggerException("Unable to parse XML output from Vault", e);
			}

			// Well-formed XML still fails unless its root element is vault.
			if (doc.SelectSingleNode("vault") == null)
			{
				throw new TriggerException("Vault produced invalid XML output. Root node not found.");
			}
			return doc;
		}

		private static void CheckForErrors(XmlDocument output)
		{
			XmlNode errorNode = output.SelectSingleNode("vault/error");
			if (errorNode != null)
			{
				// Reports the text of an exception child if there is one, otherwise the whole
				// error node's text, as the inner exception.
				XmlNode errorCode = errorNode.SelectSingleNode("exception");
				if (errorCode != null)
				{
					throw new TriggerException("Vault failed due to an exception", new TriggerException(errorCode.InnerText));
				}
				else
				{
					throw new TriggerException("Vault failed due to an error condition", new TriggerException(errorNode.InnerText));
				}

			}
		}

		private void VaultTrigger_OnTriggered(object sender, EventArgs e)
		{
			// do the get latest if required.
			if (GetLatest)
			{
				// Runs the get with the same host, login, repository and recursion arguments and
				// waits for it to end. A parse error or a Vault error in its output is rethrown
				// wrapped as a Get Latest failure.
				Win32Process process = CreateTriggerProcess();
				process.Arguments = string.Format("get {0} \"{1}\"", GetBaseVaultArguments(), RepositoryPath);
				process.Start();
				process.WaitForExit();

				try
				{
					XmlDocument xml = ParseVaultOutput(process.StandardOutput);
					CheckForErrors(xml);
				}
				catch (TriggerException exception)
				{
					throw new TriggerException("Failed to Get Latest when triggering", exception);
				}
			}
		}


	}
}
