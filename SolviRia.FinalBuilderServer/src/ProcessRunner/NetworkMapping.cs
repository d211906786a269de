using System;

namespace SolviRia.FinalBuilderServer.ProcessRunner
{

    /// <summary>
    /// A structure for the details required to map a network drive for a process.
    /// </summary>
    [Serializable]
    public struct NetworkMapping
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="NetworkMapping"/> struct.
        /// </summary>
        /// <param name="drive">The drive.</param>
        /// <param name="share">The share.</param>
        public NetworkMapping(Char drive, String share)
            : this(drive, share, null, null)
        { }

        /// <summary>
        /// Initializes a new instance of the <see cref="NetworkMapping"/> struct.
        /// </summary>
        /// <param name="drive">The drive.</param>
        /// <param name="share">The share.</param>
        /// <param name="username">The username.</param>
        /// <param name="password">The password.</param>
        public NetworkMapping(Char drive, String share, String username, String password)
            : this()
        {
            // The this() call is needed so the struct's auto-property backing fields are assigned
            // before the properties are set.
            Share = share;
            Drive = drive;
            Username = username;
            Password = password;
        }

        /// <summary>
        /// Gets or sets the share to be mapped.
        /// </summary>
        /// <value>The share.</value>
        public String Share { get; set; }

        /// <summary>
        /// Gets or sets the drive that the share should be mapped to.
        /// </summary>
        /// <value>The drive.</value>
        public Char Drive { get; set; }

        /// <summary>
        /// Gets or sets the username required to access the share.
        /// </summary>
        /// <value>The username.</value>
        public String Username { get; set; }

        /// <summary>
        /// Gets or sets the password required to access the share.
        /// </summary>
        /// <value>The password.</value>
        public String Password { get; set; }

        /// <summary>
        /// Gets a value indicating whether mapping this drive requires credentials.
        /// </summary>
        /// <value><c>true</c> if use credentials; otherwise, <c>false</c>.</value>
        public Boolean UseCredentials
        {
            // Only the username decides this. An empty password still counts as using credentials,
            // and a null or empty username means no credentials.
            get { return !String.IsNullOrEmpty(Username); }
        }
    }
}
