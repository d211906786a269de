namespace FinalBuilderServer.Notification.Configuration
{
    using System;
    using System.Xml.Serialization;
    using SolviRia.FinalBuilderServer.Management;

    /// <summary>
    /// Serves as a description and configuration object for a FinalBuilder Server
    /// </summary>
    [Serializable]
    public sealed class ServerDescription
    {
        //Caches the name
        private string _name;

        #region Constructors

        /// <summary>
        /// Constructor for serailization
        /// </summary>
        [System.Diagnostics.CodeAnalysis.SuppressMessage(
            "Microsoft.Performance",
            "CA1811:AvoidUncalledPrivateCode", 
            Justification = "Serialization")]
        public ServerDescription()
        {
        }
        
        /// <summary>
        /// Creates a new instance of the <see cref="ServerDescription"/> class.
        /// </summary>
        /// <param name="webSiteUrl">The web url of the server.</param>
        /// <param name="username">The username to connect with.</param>
        /// <param name="password">The password for the user.</param>
        /// <param name="name">The display name of the server.</param>
        /// <param name="useWindowsAuthentication">Whether or not to use windows authentication.</param>
        public ServerDescription(string webSiteUrl, string username, string password, string name, bool useWindowsAuthentication)
        {
            // The password goes through SetPassword so that only the encrypted form is ever held
            // in Password.
            this.WebSiteUrl = webSiteUrl;
            this.Username = username;
            this.SetPassword(password);
            this.UseWindowsAuthentication = useWindowsAuthentication;
            // A null or empty name is kept as is, and Name then falls back to WebSiteUrl.
            _name = name;
        }

        #endregion

        #region Public Properties
        /// <summary>
        /// Gets or sets the web site URL of the FinalBuilder Server to monitor.
        /// </summary>
        public string WebSiteUrl
        {
            // Also serves as the display name whenever Name is empty.
            get;
            set;
        }

        /// <summary>
        /// Gets/sets the username the is used to connect to FinalBuilder Server 
        /// to monitor the build status of projects.
        /// </summary>
        /// <value>The username.</value>
        public string Username
        {
            get;
            set;
        }

        /// <summary>
        /// Gets/sets the encrypted password the is used to connect to FinalBuilder Server 
        /// to monitor the build status of projects.
        /// </summary>
        /// <value>The encrypted password.</value>
        public string Password
        {
            // Holds the encrypted text. It is public so the serializer can store and restore it,
            // and plain text should only be set through SetPassword, since GetPassword decrypts
            // this value.
            get;
            set;
        }

        /// <summary>
        /// Gets/Sets the flag whether this Notification host should use Windows Authentication to
        /// perform authentication to the FinalBuilder Server.
        /// </summary>
        /// <value>if <c>true</c> [use windows authentication].</value>
        public bool UseWindowsAuthentication
        {
            get;
            set;
        }

        /// <summary>
        /// Gets/sets the friendly name of the FinalBuilder server.
        /// </summary>
        /// <remarks>
        /// If not supplied the WebSiteUrl is used in place of the Name property.
        /// </remarks>
        public string Name
        {
            get
            {
                // Empty is treated like null, so clearing Name restores the URL as the display
                // name. The getter still returns null when WebSiteUrl is null.
                if (!string.IsNullOrEmpty(_name))
                {
                    return _name;
                }
                else
                {
                    return WebSiteUrl;
                }
            }
            set
            {
                _name = value;
            }
        }

        /// <summary>
        /// Gets/sets the layout of the main menu
        /// </summary>
        public MenuLayout MenuLayout
        {
            get;
            set;
        }

        /// <summary>
        /// Gets/Sets the collection of project filters to use to limit the projects that are
        /// monitored by the Notification Host on this server.
        /// </summary>
        public ProjectFilter[] Filters
        {
            get;
            set;
        }
        #endregion

        #region Internal Methods
        /// <summary>
        /// Decrypts on each call, and the plain password is never cached on this object.
        /// </summary>
        internal string GetPassword()
        {
            return EncryptionHelper.DecryptPlainString(this.Password);
        }

        internal void SetPassword(string value)
        {
            // Replaces the stored ciphertext, and the value passed in is not kept.
            this.Password = EncryptionHelper.EncryptString(value);
        }
        #endregion 
    }
}
