/*
 * Bit flags for STARTUPINFO.dwFlags, each telling the system to honour certain other STARTUPINFO
 * fields.
 */
using System;

namespace SolviRia.FinalBuilderServer.ProcessRunner.Enums
{
	[Flags]
	internal enum STARTF : uint
	{
		STARTF_USESHOWWINDOW = 0x00000001,
		STARTF_USESIZE = 0x00000002,
		STARTF_USEPOSITION = 0x00000004,
		STARTF_USECOUNTCHARS = 0x00000008,
		STARTF_USEFILLATTRIBUTE = 0x00000010,
		STARTF_RUNFULLSCREEN = 0x00000020,
		STARTF_FORCEONFEEDBACK = 0x00000040,
		STARTF_FORCEOFFFEEDBACK = 0x00000080,
		/// <summary>
		/// Needed for hStdInput, hStdOutput and hStdError to take effect; dwFlags is an int, so
		/// this uint value needs a cast.
		/// </summary>
		STARTF_USESTDHANDLES = 0x00000100
	}
}
