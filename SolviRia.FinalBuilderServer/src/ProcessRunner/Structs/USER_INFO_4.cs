/*
 * Managed form of the level-4 user record. It has no StructLayout attribute, but C# structs
 * default to sequential layout, and MarshalAs LPWStr forces each string to wide characters. The
 * field order must match the native record.
 */
using System;
using System.Runtime.InteropServices;

namespace SolviRia.FinalBuilderServer.ProcessRunner.Structs
{
	internal struct USER_INFO_4
	{
		[MarshalAs(UnmanagedType.LPWStr)]
		public string usri4_name;
		[MarshalAs(UnmanagedType.LPWStr)]
		public string usri4_password;
		public int usri4_password_age;
		public int usri4_priv;
		[MarshalAs(UnmanagedType.LPWStr)]
		public string usri4_home_dir;
		[MarshalAs(UnmanagedType.LPWStr)]
		public string usri4_comment;
		public int usri4_flags;
		[MarshalAs(UnmanagedType.LPWStr)]
		public string usri4_script_path;
		public int usri4_auth_flags;
		[MarshalAs(UnmanagedType.LPWStr)]
		public string usri4_full_name;
		[MarshalAs(UnmanagedType.LPWStr)]
		public string usri4_usr_comment;
		[MarshalAs(UnmanagedType.LPWStr)]
		public string usri4_parms;
		[MarshalAs(UnmanagedType.LPWStr)]
		public string usri4_workstations;
		public int usri4_last_logon;
		public int usri4_last_logoff;
		public int usri4_acct_expires;
		public int usri4_max_storage;
		public int usri4_units_per_week;
		/// <summary>
		/// The logon-hours bitmap stays a raw native pointer.
		/// </summary>
		public IntPtr usri4_logon_hours;
		public int usri4_bad_pw_count;
		public int usri4_num_logons;
		[MarshalAs(UnmanagedType.LPWStr)]
		public string usri4_logon_server;
		public int usri4_country_code;
		public int usri4_code_page;
		/// <summary>
		/// Points to the user's SID in native memory; it is no managed value, so reading it takes
		/// interop calls.
		/// </summary>
		public IntPtr usri4_user_sid;
		public int usri4_primary_group_id;
		[MarshalAs(UnmanagedType.LPWStr)]
		public string usri4_profile;
		[MarshalAs(UnmanagedType.LPWStr)]
		public string usri4_home_dir_drive;
		public int usri4_password_expired;
	}
}
