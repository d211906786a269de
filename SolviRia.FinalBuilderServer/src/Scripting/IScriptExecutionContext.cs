using System;
using SolviRia.FinalBuilderServer.Triggers;

namespace SolviRia.FinalBuilderServer.Scripting
{
    /// <summary>
    /// The object a script sees as "Context": the comparison time, firing the trigger, reporting
    /// changed files and messages, and running programs.
    /// </summary>
    public interface IScriptExecutionContext
    {
        DateTime ComparisonDateTime { get; }

        void SetTriggered();

        void AddFileModificationItem(string name, string action, string user, string comment, string type, string version);

        void AddTriggerOutputMessage(string message);

        ExecutionResult ExecuteProgram(string filename, string workingDirectory, string arguments);
    }
}
