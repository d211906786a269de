/*
 * Action that shows the program's status form and brings it to the front, doing nothing when there
 * is no form.
 */
namespace FinalBuilderServer.Notification.Command
{
    internal class CommandShowStatusForm : Command
    {
        internal override void Execute(params object[] args)
        {
            if (Program.StatusForm != null)
            {
                Program.StatusForm.Show();
                Program.StatusForm.BringToFront();
            }
        }
    }
}
