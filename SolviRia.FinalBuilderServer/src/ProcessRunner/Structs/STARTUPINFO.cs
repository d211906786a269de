/*
 * Managed Win32 STARTUPINFO whose strings marshal as Unicode; cb must be set to the marshaled size
 * before the struct is passed.
 */
using System;
using System.Runtime.InteropServices;

namespace SolviRia.FinalBuilderServer.ProcessRunner.Structs
{
	[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
	internal struct STARTUPINFO
	{
		public int cb;
		public string lpReserved;
		public string lpDesktop;
		public string lpTitle;
		public int dwX;
		public int dwY;
		public int dwXSize;
		public int dwYSize;
		public int dwXCountChars;
		public int dwYCountChars;
		public int dwFillAttribute;
		/// <summary>
		/// Holds STARTF bits, stored as an int.
		/// </summary>
		public int dwFlags;
		public short wShowWindow;
		public short cbReserved2;
		public IntPtr lpReserved2;
		/// <summary>
		/// These three handles are honoured only when dwFlags includes STARTF_USESTDHANDLES.
		/// </summary>
		public IntPtr hStdInput;
		public IntPtr hStdOutput;
		public IntPtr hStdError;
	}
}
