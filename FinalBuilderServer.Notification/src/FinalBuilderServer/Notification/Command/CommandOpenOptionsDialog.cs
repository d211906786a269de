/*
 * Action that shows the options dialog modally, or brings an already open dialog to the front
 * instead of opening a second one.
 */
using FinalBuilderServer.Notification.Forms;

namespace FinalBuilderServer.Notification.Command
{
    internal sealed class CommandOpenOptionsDialog : Command
    {
        /// <summary>
        /// Set while ShowDialog blocks, then disposed and reset to null once the dialog closes, so
        /// the next call builds a new dialog.
        /// </summary>
        private static FormOptions _optionsFormInstance;
        internal override void Execute(params object[] args)
        {
            if (_optionsFormInstance != null)
            {
                _optionsFormInstance.BringToFront();
            }
            else
            {
                using (_optionsFormInstance = new FormOptions())
                {
                    _optionsFormInstance.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
                    _optionsFormInstance.ShowDialog();
                }
                _optionsFormInstance = null;
            }
        }

    }
}
