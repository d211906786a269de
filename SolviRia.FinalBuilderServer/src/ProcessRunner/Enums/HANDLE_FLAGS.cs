/*
 * Win32 handle flag bits; INHERIT and PROTECT_FROM_CLOSE combine, and NONE is 0.
 */
using System;

namespace SolviRia.FinalBuilderServer.ProcessRunner.Enums
{
	[Flags]
	internal enum HANDLE_FLAGS : int
	{
		NONE = 0,
		INHERIT = 1,
		PROTECT_FROM_CLOSE = 2
	}
}
