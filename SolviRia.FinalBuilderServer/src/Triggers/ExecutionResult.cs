/*
 * Holds the exit code and the captured standard output and error of a finished process, fixed once
 * constructed.
 */
namespace SolviRia.FinalBuilderServer.Triggers
{
	public class ExecutionResult
	{
		public ExecutionResult(int exitCode, string stdOut, string stdError)
		{
			ExitCode = exitCode;
			StdOut = stdOut;
			StdError = stdError;
		}
		public int ExitCode { get; private set; }
		public string StdOut { get; private set; }
		public string StdError { get; private set; }
	}
}
