/*
 * Lets the user choose between a new IIS web site and a new virtual directory. The choice is
 * written to the wizard data as "ConfigurationType" when the page is hidden. Later pages read that
 * key to decide whether to skip and what to summarise.
 */
using System.Collections.Generic;
using System.Windows.Forms;

namespace FinalBuilderServer.Configuration.Web.Handlers
{
    [WizardPage( 0, typeof( IIS6ConfigurationHandler ) )]
    public partial class IIS6WizardPageSelectConfiguration : UserControl, Wizard.IWizardPage
    {
        public IIS6WizardPageSelectConfiguration()
        {
            this.InitializeComponent();

            // On a workstation product type the new-site option is disabled and the
            // virtual-directory button is checked instead, which clears the designer's default
            // check on the web-site button.
            if ( Utilities.GetOSVersion().wProductType == ProductTypes.Workstation )
            {
                this.radioButtonCreateVirtualDirectory.Checked = true;
                this.radioButtonCreateWebSite.Enabled = false;
                this.radioButtonCreateWebSite.Text = "Create new Web Site (Not Available under Windows XP)";
            }
        }


        #region IWizardPage Members

        public string PageName
        {
            get { return "Configuration"; }
        }

        public string PageDescription
        {
            get { return "Select how you would like FinalBuilder Server's web site to be installed on this machine."; }
        }

        public bool ShouldSkip( Wizard.WizardData data )
        {
            return false;
        }

        public void Initialise( Wizard.WizardDialog dialog )
        {
        }

        public void OnPageShow( Wizard.WizardData data )
        {
        }

        public void OnPageHide( Wizard.WizardData data )
        {
            // There are only two outcomes. An unchecked web-site button, including the disabled
            // workstation case, maps to NewVirtualDirectory.
            IISConfigurationType configurationType = this.radioButtonCreateWebSite.Checked ? IISConfigurationType.NewWebSite : IISConfigurationType.NewVirtualDirectory;
            data.SetValue( "ConfigurationType", configurationType );
        }

        public void ValidateValues( List<string> validationErrors )
        {
        }


        #endregion
    }
}
