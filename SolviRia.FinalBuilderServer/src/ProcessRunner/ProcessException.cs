using System;
using System.ComponentModel;
using System.Runtime.InteropServices;

namespace SolviRia.FinalBuilderServer.ProcessRunner
{
    /// <summary>
    /// Raised when a process cannot be created, waited on or run as its user. Errors from loading
    /// the user's profiles are kept apart from the message.
    /// </summary>
    public class ProcessException : Exception
    {
        public ProcessException(string message) : base(message)
        {
        }

        public string RoamingProfileLoadError { get; set; }

        public string LocalProfileLoadError { get; set; }

        /// <summary>
        /// Builds the exception from the formatted text and the calling thread's last Win32 error.
        /// </summary>
        public static ProcessException FromLastError(string format, params object[] args)
        {
            int error = Marshal.GetLastWin32Error();
            return new ProcessException(String.Format("{0}: {1} (error {2})", String.Format(format, args), new Win32Exception(error).Message, error));
        }
    }
}
