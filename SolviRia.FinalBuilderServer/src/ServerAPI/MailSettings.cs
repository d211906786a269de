/*
 * The password is encrypted on entry: SetPassword stores the output of EncryptionHelper, not the
 * plain text, while Update copies the incoming value unchanged.
 */
using System;
using SolviRia.FinalBuilderServer.Management;

namespace SolviRia.FinalBuilderServer.ServerAPI
{
    /// <summary>
    /// SMTP server and sender address for outgoing mail. The password is stored encrypted.
    /// </summary>
    [Serializable]
    public class MailSettings
    {
        public MailSettings()
        {
        }

        /// <summary>
        /// Only host and port are set here, so username, password and sender stay null and both SSL
        /// flags stay false.
        /// </summary>
        public MailSettings(string smtpHostname, int smtpPort)
        {
            SmtpHostname = smtpHostname;
            SmtpPort = smtpPort;
        }

        public string SmtpHostname { get; set; }
        public int SmtpPort { get; set; }
        public string SmtpUsername { get; set; }
        public string SmtpPassword { get; set; }
        public bool SmtpRequireSSL { get; set; }
        public bool DisableCertValidation { get; set; }
        public string Sender { get; set; }

        public void SetPassword(string password)
        {
            SmtpPassword = EncryptionHelper.EncryptString(password);
        }

        /// <summary>
        /// An empty password in the new settings keeps the stored one.
        /// </summary>
        public void Update(MailSettings settings)
        {
            SmtpHostname = settings.SmtpHostname;
            SmtpPort = settings.SmtpPort;
            SmtpUsername = settings.SmtpUsername;
            // A null or empty incoming password leaves the stored ciphertext in place, so a form
            // that omits the password does not erase it.
            if (!String.IsNullOrEmpty(settings.SmtpPassword))
                SmtpPassword = settings.SmtpPassword;
            SmtpRequireSSL = settings.SmtpRequireSSL;
            // Copied like the other flags, so certificate checking follows whatever the incoming
            // settings hold.
            DisableCertValidation = settings.DisableCertValidation;
            Sender = settings.Sender;
        }
    }
}
