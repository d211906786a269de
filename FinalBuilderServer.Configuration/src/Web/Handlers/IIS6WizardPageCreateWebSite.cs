/*
 * Collects the name, folder and port for a new IIS web site as one page of the IIS6 wizard. The
 * constructor fills in defaults, and ValidateValues rejects an empty name or path. OnPageHide
 * copies the values into the shared wizard data under "Name", "Path" and "Port", where the summary
 * page and IIS6WizardPageWriter read them.
 */
using System.Collections.Generic;
using System.Windows.Forms;
using System.IO;

namespace FinalBuilderServer.Configuration.Web.Handlers
{
    [WizardPage( 1, typeof( IIS6ConfigurationHandler ) )]
    public partial class IIS6WizardPageCreateWebSite : UserControl, Wizard.IWizardPage
    {
        public IIS6WizardPageCreateWebSite()
        {
            this.InitializeComponent();

            this.textBoxName.Text = "FBServer7";
            // The default folder is Inetpub\FBServer7 on the drive that Utilities.GetSystemDrive
            // returns.
            this.folderBrowserTextBoxPath.SelectedPath = Path.Combine( Utilities.GetSystemDrive(), @"Inetpub\FBServer7" );
        }


        #region IWizardPage Members

        public string PageName
        {
            get { return "Create new Web Site"; }
        }

        public string PageDescription
        {
            get { return "Create a new Web Site to host the FinalBuilder Server web site"; }
        }

        public bool ShouldSkip( Wizard.WizardData data )
        {
            // If "ConfigurationType" has not been stored yet, the page is shown. It is skipped
            // only when a stored type differs from NewWebSite, for example NewVirtualDirectory.
            return
                data.Exists( "ConfigurationType" )
                &&
                data.GetValue<IISConfigurationType>( "ConfigurationType" ) != IISConfigurationType.NewWebSite;
        }

        public void Initialise( Wizard.WizardDialog dialog )
        {
        }

        public void OnPageShow( Wizard.WizardData data )
        {
        }

        public void OnPageHide( Wizard.WizardData data )
        {
            data.SetValue( "Name", this.textBoxName.Text );
            data.SetValue( "Path", this.folderBrowserTextBoxPath.SelectedPath );
            // The port is stored as the NumericUpDown's decimal Value, which the designer limits
            // to 1–65535, so readers must ask for decimal rather than int.
            data.SetValue( "Port", this.numericUpDownPort.Value );
        }

        public void ValidateValues( List<string> validationErrors )
        {
            if ( string.IsNullOrEmpty( this.textBoxName.Text ) )
            {
                validationErrors.Add( "You must provide a name for the new web site." );
            }

            if ( string.IsNullOrEmpty( this.folderBrowserTextBoxPath.SelectedPath ) )
            {
                validationErrors.Add( "You must provide a path to the location where the FinalBuilder Server web site files are to be located." );
            }
        }

        #endregion
    }
}
