using System;
using System.ComponentModel;
using System.Runtime.InteropServices;

namespace SolviRia.FinalBuilderServer.ProcessRunner
{
    /// <summary>
    /// A logon of a user ("domain\user" or "user") with its password, giving the primary token that
    /// processes are created with. Disposing unloads the profile and closes the token.
    /// </summary>
    internal class UserLogin : IDisposable
    {
        private readonly string _user;
        private readonly string _domain;
        private IntPtr _token;
        private Structs.PROFILEINFO _profile;
        private bool _profileLoaded;

        public UserLogin(string user, string password)
        {
            int slash = user.IndexOf('\\');
            _user = slash < 0 ? user : user.Substring(slash + 1);
            _domain = slash < 0 ? null : user.Substring(0, slash);

            if (!NativeMethods.LogonUser(_user, _domain, password, Enums.LOGON_TYPE.LOGON32_LOGON_INTERACTIVE, Enums.LOGON_PROVIDER.LOGON32_PROVIDER_DEFAULT, out _token))
                throw ProcessException.FromLastError("Could not log on as user {0}", user);
        }

        public IntPtr Token
        {
            get
            {
                if (_token == IntPtr.Zero)
                    throw new ObjectDisposedException(GetType().Name);
                return _token;
            }
        }

        /// <summary>
        /// Loads the user's roaming profile when the account has one, else (or when that fails) the
        /// local profile. Throws when no profile could be loaded, with both errors attached.
        /// </summary>
        public void LoadProfile()
        {
            string roamingError = null;
            string roamingPath = GetRoamingProfilePath();
            if (!String.IsNullOrEmpty(roamingPath))
            {
                if (TryLoadProfile(roamingPath))
                    return;
                roamingError = new Win32Exception(Marshal.GetLastWin32Error()).Message;
            }
            if (!TryLoadProfile(null))
            {
                var error = ProcessException.FromLastError("Could not load the profile of user {0}", _user);
                error.RoamingProfileLoadError = roamingError;
                error.LocalProfileLoadError = new Win32Exception(Marshal.GetLastWin32Error()).Message;
                throw error;
            }
        }

        private bool TryLoadProfile(string profilePath)
        {
            _profile = new Structs.PROFILEINFO();
            _profile.dwSize = (uint)Marshal.SizeOf(typeof(Structs.PROFILEINFO));
            _profile.dwFlags = NativeConstants.PI_NOUI;
            _profile.lpUserName = _user;
            _profile.lpProfilePath = profilePath;
            _profileLoaded = NativeMethods.LoadUserProfile(_token, ref _profile);
            return _profileLoaded;
        }

        /// <summary>
        /// Reads the account's profile path (USER_INFO_4) from the domain controller, or from this
        /// machine for a local account. Null when there is none or it cannot be read.
        /// </summary>
        private string GetRoamingProfilePath()
        {
            string server = null;
            IntPtr buffer;
            if (!String.IsNullOrEmpty(_domain) && _domain != "." && !String.Equals(_domain, Environment.MachineName, StringComparison.OrdinalIgnoreCase))
            {
                if (NativeMethods.NetGetDCName(null, _domain, out buffer) != NativeConstants.NERR_Success)
                    return null;
                server = Marshal.PtrToStringUni(buffer);
                NativeMethods.NetApiBufferFree(buffer);
            }
            if (NativeMethods.NetUserGetInfo(server, _user, 4, out buffer) != NativeConstants.NERR_Success)
                return null;
            try
            {
                return ((Structs.USER_INFO_4)Marshal.PtrToStructure(buffer, typeof(Structs.USER_INFO_4))).usri4_profile;
            }
            finally
            {
                NativeMethods.NetApiBufferFree(buffer);
            }
        }

        public void Dispose()
        {
            if (_token == IntPtr.Zero)
                return;
            if (_profileLoaded)
                NativeMethods.UnloadUserProfile(_token, _profile.hProfile);
            NativeMethods.CloseHandle(_token);
            _token = IntPtr.Zero;
            _profileLoaded = false;
        }
    }
}
