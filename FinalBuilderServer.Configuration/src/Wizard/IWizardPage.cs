/*
 * Contract for wizard pages; implementations must also be Controls, because WizardDialog casts
 * each page to Control to put it in its panel.
 */
using System.Collections.Generic;
using System.Windows.Forms;

namespace FinalBuilderServer.Configuration.Wizard
{
    public interface IWizardPage
    {
        void Initialise(WizardDialog dialog);
        string PageName { get; }
        string PageDescription { get; }
        void OnPageShow(WizardData data);
        void OnPageHide(WizardData data);
        bool ShouldSkip(WizardData data);
        void ValidateValues(List<string> validationErrors);
    }
}
