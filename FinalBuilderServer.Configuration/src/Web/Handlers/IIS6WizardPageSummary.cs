/*
 * Shows a read-only summary of what the IIS6 wizard will create. The text is rebuilt each time the
 * page is shown, from values that earlier pages stored in the wizard data. The page writes nothing
 * back, adds no validation errors and is never skipped.
 */
using System.Collections.Generic;
using System.Windows.Forms;

namespace FinalBuilderServer.Configuration.Web.Handlers
{
    [WizardPage( 3, typeof( IIS6ConfigurationHandler ) )]
    public partial class IIS6WizardPageSummary : UserControl, Wizard.IWizardPage
    {
        public IIS6WizardPageSummary()
        {
            this.InitializeComponent();
        }


        #region IWizardPage Members

        public void Initialise( Wizard.WizardDialog dialog )
        {
        }

        public string PageName
        {
            get { return "Configuration Summary"; }
        }

        public string PageDescription
        {
            get { return string.Empty; }
        }

        public bool ShouldSkip( Wizard.WizardData data )
        {
            return false;
        }

        public void OnPageShow( Wizard.WizardData data )
        {
            // Reads the choice stored under "ConfigurationType". The matching case then reads only
            // the keys that this configuration uses.
            IISConfigurationType configType = data.GetValue<IISConfigurationType>( "ConfigurationType" );

            // Any other type matches neither case and leaves the label text as it was.
            switch ( configType )
            {
                case IISConfigurationType.NewWebSite:
                    // For NewWebSite the text uses Name, Port and Path. {3} is the newline, placed
                    // twice to leave a blank line, so with Name "FBServer7" and Port 80 the first
                    // sentence ends "on port 80." and the folder sentence follows after an empty
                    // line.
                    this.labelSummary.Text = string.Format
                    (
                        "A new web site named '{0}' will be created to host the FinalBuilder Server web site on port {1}.{3}{3}The web site files will be located at '{2}'.",
                        data.GetValue<string>( "Name" ),
                        data.GetValue<decimal>( "Port" ),
                        data.GetValue<string>( "Path" ),
                        System.Environment.NewLine
                    );
                    break;

                case IISConfigurationType.NewVirtualDirectory:
                    // For NewVirtualDirectory the stored "Site" object supplies the parent site's
                    // name, and no port is shown.
                    this.labelSummary.Text = string.Format
                    (
                        "A new virtual directory named '{0}' will be created under the web site '{1}' to host FinalBuilder Server.{3}{3}The virtual directory will point to '{2}'.",
                        data.GetValue<string>( "Name" ),
                        data.GetValue<Site>( "Site" ).SiteName,
                        data.GetValue<string>( "Path" ),
                        System.Environment.NewLine
                    );
                    break;
            }
        }

        public void OnPageHide( Wizard.WizardData data )
        {
        }

        public void ValidateValues( List<string> validationErrors )
        {
        }

        #endregion
    }
}
