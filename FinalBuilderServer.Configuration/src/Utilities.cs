/*
 * Static helpers for the configuration tool: a folder picker, the system drive, parsing an IIS
 * ServerBindings string, the OS version through the kernel32 GetVersionEx call, and the machine
 * name. They share no state and can be called in any order.
 */
using System;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using System.Text.RegularExpressions;
using System.IO;

namespace FinalBuilderServer.Configuration
{
    public static class Utilities
    {
        /// <summary>
        /// Sequential layout matches the native OSVERSIONINFOEX structure, whose first field must
        /// hold the structure size before the call.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        public struct OSVERSIONINFOEX
        {
            public uint dwOSVersionInfoSize;
            public uint dwMajorVersion;
            public uint dwMinorVersion;
            public uint dwBuildNumber;
            public uint dwPlatformId;

            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 128)]
            public string szCSDVersion;

            public ushort wServicePackMajor;
            public ushort wServicePackMinor;
            public ushort wSuiteMask;
            public byte wProductType;
            public byte wReserved;
        }

        [DllImport("kernel32", SetLastError = true)]
        private static extern bool GetVersionEx(ref OSVERSIONINFOEX osvi);

        public static bool ShowFolderBrowserDialog(string existingPath, string description, out string newPath)
        {
            // newPath stays empty whenever the dialog is cancelled and false is returned.
            newPath = String.Empty;
            using (FolderBrowserDialog folderBrowserDialogSourcecodePath = new FolderBrowserDialog())
            {
                if (!String.IsNullOrEmpty(existingPath))
                    folderBrowserDialogSourcecodePath.SelectedPath = existingPath;
                folderBrowserDialogSourcecodePath.Description = description;
                folderBrowserDialogSourcecodePath.ShowNewFolderButton = true;
                if (folderBrowserDialogSourcecodePath.ShowDialog() == DialogResult.OK)
                {
                    newPath = folderBrowserDialogSourcecodePath.SelectedPath;
                    return true;
                }
            }

            return false;
        }

        public static string GetSystemDrive()
        {
            string path = Environment.GetFolderPath(Environment.SpecialFolder.System);
            // Keeps everything up to and including the first separator, e.g. C:\Windows\system32
            // gives C:\.
            return path.Substring(0, path.IndexOf(Path.DirectorySeparatorChar) + 1);
        }

        public static void ReadServerBindings(string binding, out string ip, out string port, out string hostname)
        {
            ip = String.Empty;
            port = String.Empty;
            hostname = String.Empty;

            if (!String.IsNullOrEmpty(binding))
            {
                // Parses the ip:port:hostname form, e.g. ":80:" gives an empty ip, port 80 and an
                // empty hostname; if the string does not match, all three come out empty because
                // the groups of a failed match are empty.
                Match match = Regex.Match(binding, @"^(?<ip>[\d\.]*):(?<port>\d*):(?<hostname>.*)$", RegexOptions.Singleline);
                ip = match.Groups["ip"].Value;
                port = match.Groups["port"].Value;
                hostname = match.Groups["hostname"].Value;
            }
        }

        public static OSVERSIONINFOEX GetOSVersion()
        {
            OSVERSIONINFOEX osVersionInfo = new OSVERSIONINFOEX();
            // The size must be set first so the native call knows which structure version it is
            // filling.
            osVersionInfo.dwOSVersionInfoSize = (uint)Marshal.SizeOf(typeof(OSVERSIONINFOEX));
            GetVersionEx(ref osVersionInfo);

            return osVersionInfo;
        }

        public static string GetMachineDomainName()
        {
            // Returns the NetBIOS name of this machine, with no domain part appended.
            return Environment.MachineName;
        }
    }
}
