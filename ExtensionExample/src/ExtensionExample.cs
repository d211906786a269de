/*
 * Shows a modal message box naming the project and server whenever the host reports that a project
 * succeeded or failed. The two handlers differ only in message text and caption.
 */
using FinalBuilderServer.Notification.Extension;
using System.Windows.Forms;

namespace FinalBuilderServer.Notification.Extension
{
    /// <summary>
    /// Supplies the extension's display name and description text.
    /// </summary>
    [ExtensionDescription("Example External Project Notification",
        "An example notification extension")]

    public class ExtensionExample : IProjectNotificationExtension
    {
        public void OnProjectSucceeded(
            string serverURL, string projectName)
        {
            // MessageBox.Show blocks the calling thread until OK is clicked.
            MessageBox.Show(
                string.Format("{0} on {1} has completed successfully.",
                projectName, serverURL),
                "Example Notification - Project Successful",
                MessageBoxButtons.OK, MessageBoxIcon.Asterisk);                
        }

        public void OnProjectFailed(string serverURL, string projectName)
        {
            // The project name goes first, so "Nightly" on "ServerA" reads "Nightly on ServerA has
            // failed to complete successfully."
            MessageBox.Show(
                string.Format("{0} on {1} has failed to complete successfully.",
                projectName, serverURL),
                "Example Notification - Project Failure",
                MessageBoxButtons.OK, MessageBoxIcon.Asterisk);                
        }
    }
}
