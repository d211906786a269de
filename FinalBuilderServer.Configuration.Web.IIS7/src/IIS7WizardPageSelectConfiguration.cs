/*
 * First wizard page: the user picks the hosting mode, and OnPageHide stores it as
 * ConfigurationType, the value that later pages test in ShouldSkip and that the writer switches
 * on.
 */
using System.Collections.Generic;
using System.Windows.Forms;
using FinalBuilderServer.Configuration;
using FinalBuilderServer.Configuration.Wizard;

namespace FinalBuilderServer.Configuration.Web.Handlers
{
    [WizardPage(0, typeof(IIS7ConfigurationHandler))]
    public partial class IIS7WizardPageSelectConfiguration : UserControl, IWizardPage
    {
        public IIS7WizardPageSelectConfiguration()
        {
            InitializeComponent();
        }



        #region IWizardPage Members

        public void Initialise(WizardDialog dialog)
        {
        }

        public string PageName
        {
            get { return "Select Configuration"; }
        }

        public string PageDescription
        {
            get { return "Select how FinalBuilder Server's web site will be configured on this machine."; }
        }

        public void OnPageShow(WizardData data)
        {
        }

        public void OnPageHide(WizardData data)
        {


            // The virtual-directory button is created hidden and disabled, so only the first two
            // choices are offered; the final branch also records NewApplication.
            if (this.radioButtonCreateWebSite.Checked)
                data.SetValue("ConfigurationType", IISConfigurationType.NewWebSite);

            else if (this.radioButtonCreateNewApplication.Checked)
                data.SetValue("ConfigurationType", IISConfigurationType.NewApplication);

            else
                data.SetValue("ConfigurationType", IISConfigurationType.NewApplication);


        }

        #endregion

        #region IWizardPage Members


        /// <summary>
        /// Never skipped, because its choice decides which later pages skip themselves.
        /// </summary>
        public bool ShouldSkip(WizardData data)
        {
            return false;
        }

        /// <summary>
        /// Nothing to validate: a radio button is always checked, the web-site one by default.
        /// </summary>
        public void ValidateValues(List<string> validationErrors)
        {
            
        }

        #endregion

    }
}
