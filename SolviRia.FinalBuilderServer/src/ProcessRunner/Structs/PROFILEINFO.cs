/*
 * Managed form of the Win32 PROFILEINFO used to load a user profile. dwSize must hold the struct
 * size, and hProfile is filled in on return.
 */
using System;
using System.Runtime.InteropServices;

namespace SolviRia.FinalBuilderServer.ProcessRunner.Structs
{
	internal struct PROFILEINFO
	{
		public uint dwSize;
		public uint dwFlags;
		/// <summary>
		/// LPTStr marshals each string as a pointer to a platform-dependent character string.
		/// </summary>
		[MarshalAs(UnmanagedType.LPTStr)]
		public string lpUserName;
		[MarshalAs(UnmanagedType.LPTStr)]
		public string lpProfilePath;
		[MarshalAs(UnmanagedType.LPTStr)]
		public string lpDefaultPath;
		[MarshalAs(UnmanagedType.LPTStr)]
		public string lpServerName;
		[MarshalAs(UnmanagedType.LPTStr)]
		public string lpPolicyPath;
		public IntPtr hProfile;
	}
}
