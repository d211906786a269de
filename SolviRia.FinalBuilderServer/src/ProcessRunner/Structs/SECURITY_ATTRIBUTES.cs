/*
 * Win32 SECURITY_ATTRIBUTES with bInheritHandle as an int, where any nonzero value requests an
 * inheritable handle.
 */
using System;

namespace SolviRia.FinalBuilderServer.ProcessRunner.Structs
{
	internal struct SECURITY_ATTRIBUTES
	{
		public int nLength;
		public IntPtr lpSecurityDescriptor;
		public int bInheritHandle;
	}
}
