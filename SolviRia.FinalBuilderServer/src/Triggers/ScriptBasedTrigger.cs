/*
 * Runs a user-supplied script as the trigger test through a ScriptHost and returns the output the
 * script built in its TriggerExecutionContext. The host is created on the first test and reused.
 * Any update to the trigger disposes it, so the next test builds a new one with the current
 * Language and InstallDir, and the update also clears DebuggingMessages. During a test, script
 * output events are gathered into a buffer whose text becomes DebuggingMessages when the test
 * ends.
 */
using System;
using System.Text;
using SolviRia.FinalBuilderServer.ProcessRunner;
using SolviRia.FinalBuilderServer.ServerAPI;
using SolviRia.FinalBuilderServer.Triggers.Output;
using SolviRia.FinalBuilderServer.Scripting;

namespace SolviRia.FinalBuilderServer.Triggers
{
  [Serializable]
  [DisplayName("Script Based Trigger")]
  [ControlPath("./TriggerControls/ucScriptBasedTrigger.ascx")]
  public class ScriptBasedTrigger : TriggerDef
  {
    [NonSerialized]
    private ScriptHost _host;
    [NonSerialized]
    private StringBuilder _hostOutputBuffer;

	public ScriptBasedTrigger()
	{
		OnUpdated += OnTriggerUpdated;
	}

	private void OnTriggerUpdated(object sender, ServerAPI.UpdatableObject.UpdatedEventArgs e)
	{
		if (_host != null)
		{
			_host.Output -= OnHostOutput;
			_host.Dispose();
			_host = null;
		}
		DebuggingMessages = String.Empty;
	}

	private void OnHostOutput(object sender, ScriptOutputEventArgs args)
	{
		// Events arriving outside a test find no buffer and are dropped; each line is prefixed
		// with its output type in brackets.
		if (_hostOutputBuffer != null)
			_hostOutputBuffer.AppendLine(String.Format("[{0}] {1}", args.Type, args.Value));
	}

	public string DebuggingMessages { get; set; }

	public ScriptLanguage Language { get; set; }

	public string OnExecuteScript { get; set; }

	public string InstallDir { get; set; }

	public void SetTriggered(DateTime triggeredDateTime)
	{
		setTriggered(triggeredDateTime);
	}

	protected override string GetAutomaticDescription(ProjectCollection projects)
	{
		return String.Format("Script Based Trigger [{0}]", Language);
	}

	protected override SolviRia.FinalBuilderServer.Triggers.Output.ITriggerOutput TriggerTest()
	{
		if (_host == null)
		{
			_host = new ScriptHost(Language, InstallDir);
			_host.Output += OnHostOutput;
		}
		try
		{
			var context = new TriggerExecutionContext(this);
			
			_hostOutputBuffer = new StringBuilder();
			
			try
			{
				_host.Execute(context, OnExecuteScript);
			}
			catch (ScriptExecutionException ex)
			{
				// The exception text is added to the buffer before rethrowing, so the finally
				// block copies it into DebuggingMessages.
				_hostOutputBuffer.AppendLine("Exception: ");
				_hostOutputBuffer.AppendLine();
				_hostOutputBuffer.AppendLine(ex.ToString());
				throw new TriggerException("Failed to execute script: " + ex.Message, ex);
			}

			return context.Output;
		}
		finally
		{
			DebuggingMessages = _hostOutputBuffer.ToString();
			_hostOutputBuffer.Length = 0;
			_hostOutputBuffer = null;
		}
	}
  }
}
