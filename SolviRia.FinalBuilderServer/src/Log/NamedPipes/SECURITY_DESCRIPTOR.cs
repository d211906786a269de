/*
 * Mirrors the Win32 security descriptor layout. All fields are private, so managed code never
 * reads them and can only pass the struct whole.
 */
using System;

namespace SolviRia.FinalBuilderServer.Log.NamedPipes
{
	internal struct SECURITY_DESCRIPTOR
	{
		#region Fields

		private byte Revision;
		private byte Sbz1;
		private UInt16 Control;
		private IntPtr Owner;
		private IntPtr Group;
		private IntPtr Sacl;
		private IntPtr Dacl;

		#endregion
	}
}
