/*
 * Connects an IIS7ConfigurationHandler to a form for a new application. LoadExistingValues copies
 * the site name, the application name and the physical path into the controls, and SaveValues
 * copies only the path back. Both name boxes are read-only and the path box is created disabled,
 * so the form mostly displays values.
 */
using System.Windows.Forms;
using System.IO;
using FinalBuilderServer.Configuration.Wizard;

namespace FinalBuilderServer.Configuration.Web.Handlers
{
    [WebConfigurationControl(typeof(IIS7ConfigurationHandler), IISConfigurationType.NewApplication)]
    public partial class IIS7ApplicationEditControl : UserControl, IHandlerEditControl
    {
        public IIS7ApplicationEditControl()
        {
            InitializeComponent();
        }

        #region IHandlerEditControl Members

        public void LoadExistingValues(IWebConfigurationHandler handler)
        {
            IIS7ConfigurationHandler thisHandler = handler as IIS7ConfigurationHandler;
            // A handler of any other type is ignored, and the controls keep whatever they showed
            // before.
            if (thisHandler == null)
                return;

            textBoxWebSiteName.Text = thisHandler.ExistingWebSiteName;
            textBoxApplicationName.Text = thisHandler.Name;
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
