/*
 * Shows an IIS7ConfigurationHandler's new virtual directory for review. LoadExistingValues fills
 * the site, application and directory boxes plus the physical path, and SaveValues writes only the
 * path back to the handler. All three text boxes are read-only and the path box is created
 * disabled.
 */
using System.Windows.Forms;
using System.IO;

namespace FinalBuilderServer.Configuration.Web.Handlers
{
    [WebConfigurationControl(typeof(IIS7ConfigurationHandler), IISConfigurationType.NewVirtualDirectory)]
    public partial class IIS7VirtualDirectoryEditControl : UserControl, IHandlerEditControl
    {
        public IIS7VirtualDirectoryEditControl()
        {
            InitializeComponent();
        }

        #region IHandlerEditControl Members

        public void LoadExistingValues(IWebConfigurationHandler handler)
        {
            IIS7ConfigurationHandler thisHandler = handler as IIS7ConfigurationHandler;
            if (thisHandler == null)
                return;

            textBoxWebSiteName.Text = thisHandler.ExistingWebSiteName;
            // The application box gets the handler's ExistingApplicationPath, while the handler's
            // Name goes into the virtual directory box.
            textBoxApplicationName.Text = thisHandler.ExistingApplicationPath;
            textBoxVirtualDirectoryName.Text = thisHandler.Name;
            folderBrowserTextBoxPath.SelectedPath = thisHandler.Path;
        }

        public void SaveValues(IWebConfigurationHandler handler)
        {
            IIS7ConfigurationHandler thisHandler = handler as IIS7ConfigurationHandler;
            if (thisHandler == null)
                return;

            thisHandler.Path = folderBrowserTextBoxPath.SelectedPath;
        }

        #endregion
    }
}
