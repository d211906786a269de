/*
 * Action that ends the Windows Forms message loop, which closes the application.
 */
using System.Windows.Forms;

namespace FinalBuilderServer.Notification.Command
{
    internal sealed class CommandExit : Command
    {
        internal override void Execute(params object[] args)
        {
            Application.Exit();
        }
    }
}
