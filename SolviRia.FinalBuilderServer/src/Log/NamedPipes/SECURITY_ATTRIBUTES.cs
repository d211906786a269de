/*
 * Managed form of the Win32 SECURITY_ATTRIBUTES; by default the bool field marshals as a four-byte
 * BOOL.
 */
using System;

namespace SolviRia.FinalBuilderServer.Log.NamedPipes
{
	internal struct SECURITY_ATTRIBUTES
	{
		public int nLength;
		public IntPtr lpSecurityDescriptor;
		public bool bInheritHandle;
	}
}
