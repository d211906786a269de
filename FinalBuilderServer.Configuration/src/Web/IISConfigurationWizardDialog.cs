/*
 * Wizard dialog tied to one web configuration handler and an optional page writer. CommitChanges
 * hands the dialog's shared WizardData and the handler to the writer, and does nothing when either
 * of them is null.
 */
using FinalBuilderServer.Configuration.Wizard;

namespace FinalBuilderServer.Configuration.Web
{
    public class IISConfigurationWizardDialog : WizardDialog
    {
        private IWebConfigurationHandler _handler;
        private IWizardPageWriter _writer;

        public IISConfigurationWizardDialog(IWebConfigurationHandler handler, IWizardPageWriter writer)
        {
            _handler = handler;
            _writer = writer;
        }

        public IWebConfigurationHandler Handler
        {
            get { return _handler; }
            set { _handler = value; }
        }

        public void CommitChanges()
        {
            if (Handler != null && _writer != null)
            {
                _writer.Write(this.Data, Handler);
            }
        }
    }
}
