/*
 * Receives the process and thread handles and IDs filled in by Win32 process creation.
 */
using System;

namespace SolviRia.FinalBuilderServer.ProcessRunner.Structs
{
	internal struct PROCESS_INFORMATION
	{
		public IntPtr hProcess;
		public IntPtr hThread;
		public int dwProcessId;
		public int dwThreadId;
	}
}
