/*
 * Edits an IIS7ConfigurationHandler's new web site. LoadExistingValues copies the name, port and
 * path into the controls, and SaveValues writes all three back, so a load followed by a save sends
 * the handler's values through the form and back.
 */
using System.Windows.Forms;

namespace FinalBuilderServer.Configuration.Web.Handlers
{
    [WebConfigurationControl(typeof(IIS7ConfigurationHandler), IISConfigurationType.NewWebSite)]
    public partial class IIS7WebSiteEditControl : UserControl, IHandlerEditControl
    {
        public IIS7WebSiteEditControl()
        {
            InitializeComponent();
        }

        #region IHandlerEditControl Members

        public void LoadExistingValues(IWebConfigurationHandler handler)
        {
            IIS7ConfigurationHandler thisHandler = handler as IIS7ConfigurationHandler;
            if (thisHandler == null)
                return;

            textBoxName.Text = thisHandler.Name;
            // NumericUpDown throws if a value falls outside its 1 to 65535 range, so a handler
            // Port of 0 fails here.
            numericUpDownPort.Value = thisHandler.Port;
            folderBrowserTextBoxPath.SelectedPath = thisHandler.Path;
        }

        public void SaveValues(IWebConfigurationHandler handler)
        {
            IIS7ConfigurationHandler thisHandler = handler as IIS7ConfigurationHandler;
            if (thisHandler == null)
                return;

            thisHandler.Name = textBoxName.Text;
            // The spinner holds whole numbers that fit in an int, so 8080m becomes 8080.
            thisHandler.Port = ((int)numericUpDownPort.Value);
            thisHandler.Path = folderBrowserTextBoxPath.SelectedPath;
        }

        #endregion
    }
}
