/*
 * Script engine contract: IsAvailable reports whether it can run, Execute runs a script string in
 * a context, and Output raises ScriptOutputEventArgs.
 */
using System;

namespace SolviRia.FinalBuilderServer.Scripting
{
	public interface IScriptEngine
	{
		#region Events
		event EventHandler<ScriptOutputEventArgs> Output; 
		#endregion
		
		#region Methods
		bool IsAvailable(); 
		
		void Execute(IScriptExecutionContext context, string script);
		#endregion
	}
}
