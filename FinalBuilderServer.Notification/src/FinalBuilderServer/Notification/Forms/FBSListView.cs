using System.Windows.Forms;

namespace FinalBuilderServer.Notification.Forms
{
    /// <summary>
    /// A double-buffered list view, so the frequent status updates do not flicker.
    /// </summary>
    internal class FBSListView : ListView
    {
        public FBSListView()
        {
            DoubleBuffered = true;
        }
    }
}
