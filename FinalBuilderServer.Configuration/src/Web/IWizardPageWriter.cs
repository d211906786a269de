/*
 * Applies the values collected by the wizard pages to a handler.
 */
using FinalBuilderServer.Configuration.Wizard;

namespace FinalBuilderServer.Configuration.Web
{
    public interface IWizardPageWriter
    {
        void Write(WizardData data, IWebConfigurationHandler handler);
    }
}
