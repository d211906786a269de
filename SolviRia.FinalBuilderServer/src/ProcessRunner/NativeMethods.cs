/*
 * These declarations are the Win32 calls behind running a build as another user. LogonUser yields
 * the token, which then drives LoadUserProfile, CreateEnvironmentBlock and CreateProcessAsUser.
 * Pipes carry the child's output, and WaitForSingleObject and GetExitCodeProcess collect its end.
 * Calls marked SetLastError return false on failure, so the caller can read
 * Marshal.GetLastWin32Error, as ProcessException.FromLastError does. The netapi32 calls instead
 * return their status directly.
 */
using System;
using System.Runtime.InteropServices;
using System.Text;

namespace SolviRia.FinalBuilderServer.ProcessRunner
{
    /// <summary>
    /// P/Invoke declarations for kernel32, advapi32, userenv and netapi32 used by the process runner.
    /// </summary>
    internal static class NativeMethods
    {
        /// <summary>
        /// Each handle's inheritability comes from the security attributes, which decides whether a
        /// child started with bInheritHandles can use an end of the pipe.
        /// </summary>
        [DllImport("kernel32.dll", SetLastError = true)]
        public static extern bool CreatePipe(out IntPtr hReadPipe, out IntPtr hWritePipe, ref Structs.SECURITY_ATTRIBUTES lpPipeAttributes, int nSize);

        /// <summary>
        /// With DUPLICATE_SAME_ACCESS in dwOptions, dwDesiredAccess is ignored and the copy gets
        /// the source handle's rights.
        /// </summary>
        [DllImport("kernel32.dll", SetLastError = true)]
        public static extern bool DuplicateHandle(IntPtr hSourceProcessHandle, IntPtr hSourceHandle, IntPtr hTargetProcessHandle, out IntPtr lpTargetHandle, uint dwDesiredAccess, bool bInheritHandle, uint dwOptions);

        [DllImport("kernel32.dll", SetLastError = true)]
        public static extern bool CloseHandle(IntPtr hObject);

        /// <summary>
        /// Returns a wait status code rather than a success flag, so failures are seen by comparing
        /// that code.
        /// </summary>
        [DllImport("kernel32.dll", SetLastError = true)]
        public static extern uint WaitForSingleObject(IntPtr hHandle, int dwMilliseconds);

        [DllImport("kernel32.dll", SetLastError = true)]
        public static extern bool GetExitCodeProcess(IntPtr hProcess, out uint lpExitCode);

        /// <summary>
        /// The command line is a StringBuilder because the wide version of this call may write into
        /// its buffer. lpEnvironment must point at a Unicode block, such as the one
        /// EnvironmentBlock.GetBlock builds, when the Unicode environment flag is passed.
        /// </summary>
        [DllImport("advapi32.dll", CharSet = CharSet.Unicode, SetLastError = true)]
        public static extern bool CreateProcessAsUser(IntPtr hToken, string lpApplicationName, StringBuilder lpCommandLine,
            ref Structs.SECURITY_ATTRIBUTES lpProcessAttributes, ref Structs.SECURITY_ATTRIBUTES lpThreadAttributes,
            bool bInheritHandles, uint dwCreationFlags, IntPtr lpEnvironment, string lpCurrentDirectory,
            ref Structs.STARTUPINFO lpStartupInfo, out Structs.PROCESS_INFORMATION lpProcessInformation);

        /// <summary>
        /// A null domain is passed when the user name has no backslash.
        /// </summary>
        [DllImport("advapi32.dll", CharSet = CharSet.Unicode, SetLastError = true)]
        public static extern bool LogonUser(string lpszUsername, string lpszDomain, string lpszPassword,
            Enums.LOGON_TYPE dwLogonType, Enums.LOGON_PROVIDER dwLogonProvider, out IntPtr phToken);

        /// <summary>
        /// dwSize is the capacity of lpDest in characters.
        /// </summary>
        [DllImport("userenv.dll", CharSet = CharSet.Unicode, SetLastError = true)]
        public static extern bool ExpandEnvironmentStringsForUser(IntPtr hToken, string lpSrc, StringBuilder lpDest, int dwSize);

        [DllImport("userenv.dll", CharSet = CharSet.Unicode, SetLastError = true)]
        public static extern bool LoadUserProfile(IntPtr hToken, ref Structs.PROFILEINFO lpProfileInfo);

        /// <summary>
        /// hProfile is the handle LoadUserProfile wrote into PROFILEINFO.
        /// </summary>
        [DllImport("userenv.dll", SetLastError = true)]
        public static extern bool UnloadUserProfile(IntPtr hToken, IntPtr hProfile);

        /// <summary>
        /// The block returned must be released with DestroyEnvironmentBlock.
        /// </summary>
        [DllImport("userenv.dll", SetLastError = true)]
        public static extern bool CreateEnvironmentBlock(out IntPtr lpEnvironment, IntPtr hToken, bool bInherit);

        [DllImport("userenv.dll", SetLastError = true)]
        public static extern bool DestroyEnvironmentBlock(IntPtr lpEnvironment);

        /// <summary>
        /// Returns a status compared with NERR_Success, and the buffer it fills must be freed with
        /// NetApiBufferFree.
        /// </summary>
        [DllImport("netapi32.dll", CharSet = CharSet.Unicode)]
        public static extern int NetUserGetInfo(string servername, string username, int level, out IntPtr bufptr);

        [DllImport("netapi32.dll", CharSet = CharSet.Unicode)]
        public static extern int NetGetDCName(string servername, string domainname, out IntPtr bufptr);

        [DllImport("netapi32.dll")]
        public static extern int NetApiBufferFree(IntPtr Buffer);
    }
}
