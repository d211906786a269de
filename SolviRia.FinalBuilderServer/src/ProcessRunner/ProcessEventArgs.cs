using System;

namespace SolviRia.FinalBuilderServer.ProcessRunner
{
    /// <summary>
    /// An implementation of event arguments that exposes the user token of the process.
    /// </summary>
    public sealed class ProcessEventArgs : EventArgs
    {
        /// <summary>
        /// Gets the user token that the process was launched with.
        /// </summary>
        /// <value>The user token.</value>
        public IntPtr UserToken { get; private set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="T:ProcessEventArgs"/> class.
        /// </summary>
        /// <param name="userToken">The user token.</param>
        public ProcessEventArgs(IntPtr userToken)
        {
            // The token is stored as a raw value. This class never closes it, so it stays valid
            // only while its creator keeps it open.
            UserToken = userToken;
        }
    }
}
