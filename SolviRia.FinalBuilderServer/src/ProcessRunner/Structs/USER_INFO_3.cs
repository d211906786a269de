/*
 * Managed form of the level-3 NetUserGetInfo user record. It has sequential layout with Unicode
 * strings, so the field order must match the native structure exactly.
 */
using System.Runtime.InteropServices;

namespace SolviRia.FinalBuilderServer.ProcessRunner.Structs
{
	[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
	internal struct USER_INFO_3
	{
		public string usri3_name;
		public string usri3_password;
		public int usri3_password_age;
		public int usri3_priv;
		public string usri3_home_dir;
		public string usri3_comment;
		public int usri3_flags;
		public string usri3_script_path;
		public int usri3_auth_flags;
		public string usri3_full_name;
		public string usri3_usr_comment;
		public string usri3_parms;
		public string usri3_workstations;
		public int usri3_last_logon;
		public int usri3_last_logoff;
		public int usri3_acct_expires;
		public int usri3_max_storage;
		public int usri3_units_per_week;
		/// <summary>
		/// The native logon-hours bitmap, kept as a raw pointer rather than marshaled.
		/// </summary>
		public System.IntPtr usri3_logon_hours;
		public int usri3_bad_pw_count;
		public int usri3_num_logons;
		public string usri3_logon_server;
		public int usri3_country_code;
		public int usri3_code_page;
		/// <summary>
		/// Level 3 carries a numeric user ID at this position, where USER_INFO_4 holds a pointer to
		/// a SID instead.
		/// </summary>
		public int usri3_user_id;
		public int usri3_primary_group_id;
		public string usri3_profile;
		public string usri3_home_dir_drive;
		public int usri3_password_expired;
	}
}
