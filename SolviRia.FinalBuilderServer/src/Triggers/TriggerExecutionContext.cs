/*
 * Gives a running script its view of the trigger: the comparison time, a way to mark the trigger
 * as fired, and a FileModificationTriggerOutput to fill with modified files and messages. It can
 * also run an external program under the configured impersonation account. ScriptBasedTrigger
 * creates one context per test and returns its Output as the test result.
 */
using System;
using System.IO;
using SolviRia.FinalBuilderServer.Management;
using SolviRia.FinalBuilderServer.ProcessRunner;
using SolviRia.FinalBuilderServer.ServerAPI;
using SolviRia.FinalBuilderServer.Triggers.Output;
using SolviRia.FinalBuilderServer.Scripting;

namespace SolviRia.FinalBuilderServer.Triggers
{
	public class TriggerExecutionContext : IScriptExecutionContext
	{
		private readonly ScriptBasedTrigger _trigger;

		public TriggerExecutionContext(ScriptBasedTrigger trigger)
		{
			_trigger = trigger;
			Output = new FileModificationTriggerOutput(_trigger.Name);
		}

		public DateTime ComparisonDateTime
		{
			get { return _trigger.GetComparisonDateTime(); }
		}

		public ITriggerOutput Output { get; private set; }

		public void SetTriggered()
		{
			_trigger.SetTriggered(DateTime.Now);
		}

		public void AddFileModificationItem(string name, string action, string user, string comment, string type, string version)
		{
			// Each script-supplied field is stored as an attribute on a new item, which is added
			// to this context's own output.
			var item = new FileModificationItem();
			item.Name = name;
			item.SetAttributeValue(FileModificationItemAttribute.Action, action);
			item.SetAttributeValue(FileModificationItemAttribute.User, user);
			item.SetAttributeValue(FileModificationItemAttribute.Comment, comment);
			item.SetAttributeValue(FileModificationItemAttribute.Type, type);
			item.SetAttributeValue(FileModificationItemAttribute.Version, version);

			((IFileModificationTriggerOutput)Output).Items.Add(item);
		}

		public void AddTriggerOutputMessage(string message)
		{
			Output.Messages.Add(message);
		}

		public ExecutionResult ExecuteProgram(string filename, string workingDirectory, string arguments)
		{
			// An empty working directory defaults to the folder that holds the program.
			if (String.IsNullOrEmpty(workingDirectory))
			{
				workingDirectory = Path.GetDirectoryName(filename);
			}
			using (var process = new Win32Process())
			{
				process.ExecutableFile = filename;
				process.Arguments = arguments;
				process.RedirectStdOut = true;
				process.RedirectStdErr = true;
				process.WorkingDirectory = workingDirectory;
				var oProjectDef = _trigger.GetProject();

				if (oProjectDef == null)
				{
					throw new TriggerException("Unable to retrieve parent project to determine user credentials for process.");
				}

				// The project's impersonation user is used when set. Otherwise the server-wide
				// project options are used if they name a user. Failing both, no username is given
				// to the process.
				if (string.IsNullOrEmpty(oProjectDef.ImpersonationUsername))
				{
					if (!string.IsNullOrEmpty(ServerMain.Instance.Engine.Options.Project.ImpersonationUsername))
					{
						process.Username = ServerMain.Instance.Engine.Options.Project.ImpersonationUsername;
						process.Password = EncryptionHelper.DecryptSecureString(ServerMain.Instance.Engine.Options.Project.ImpersonationPassword);
					}
				}
				else
				{
					process.Username = oProjectDef.ImpersonationUsername;
					process.Password = oProjectDef.GetImpersonationPassword(); 
				}

				// Output and error are redirected and read after the process exits; the
				// Win32Process is disposed when the using block ends.
				process.Start();
				process.WaitForExit();              
				return new ExecutionResult(process.ExitCode,
						process.StandardOutput,
						process.StandardError);
			}
		}
	}
}
