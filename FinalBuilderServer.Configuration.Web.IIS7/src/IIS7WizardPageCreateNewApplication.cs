using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Windows.Forms;

using FinalBuilderServer.Configuration.Wizard;
using FinalBuilderServer.Configuration.Controls;

namespace FinalBuilderServer.Configuration.Web.Handlers
{
	/// <summary>
	/// Wizard page to allow specifying the details for a new web application.
	/// </summary>
	/// <include file='..\DocComments.xml' path='//class[@name="wizardPage"]/*'/>
	[WizardPage(2, typeof(IIS7ConfigurationHandler))]
	public class IIS7WizardPageCreateNewApplication : UserControl, IWizardPage
	{
		private IIS7ConfigurationHandler _handler;
		/// <summary>
		/// Set only in Initialise, and null until then or when the dialog is not an
		/// IISConfigurationWizardDialog.
		/// </summary>
		private IISConfigurationWizardDialog _iisConfigurationDialog;
		#region Constructors

		/// <summary>
		/// Create a new instance of the <see cref="IIS7WizardPageCreateNewApplication"/>.
		/// </summary>
		public IIS7WizardPageCreateNewApplication()
			: base()
		{
			this.InitializeComponent();

			this.textBoxName.Text = "FBServer7";
			// Defaults to the Inetpub folder on the system drive. With a system drive of C:\ this
			// gives C:\Inetpub\FBServer7.
			this.folderBrowserTextBoxPath.SelectedPath = Path.Combine( Utilities.GetSystemDrive(), "Inetpub\\FBServer7" );
		}

		#endregion
		#region IWizardPage Members

		/// <summary>
		/// Initialise the implementing control.
		/// </summary>
		/// <param name="dialog">The <see cref="WizardDialog"/> containing the page.</param>
		/// <include file='..\DocComments.xml' path='//method[@name="wizardPageInitialise"]/*'/>
		public void Initialise( WizardDialog dialog )
		{
			// A dialog of any other type leaves _handler null and the site list with no handler.
			_iisConfigurationDialog = dialog as IISConfigurationWizardDialog;
			
			if ( _iisConfigurationDialog != null )
			{
				// A handler that is not an IIS7ConfigurationHandler also gives null here.
				_handler = _iisConfigurationDialog.Handler as IIS7ConfigurationHandler;

				this.siteListComboBoxExistingWebSites.Handler = _handler;
			}
		}

		/// <summary>
		/// Gets the name of this page - should be unique within a wizard.
		/// </summary>
		/// <include file='..\DocComments.xml' path='//property[@name="wizardPageName"]/*'/>
		public string PageName
		{
			get
			{
				return "Create new Application";
			}
		}

		/// <summary>
		/// Gets the description for this page - can be used by the wizard to provide additional inforamtion about the page.
		/// </summary>
		/// <include file='..\DocComments.xml' path='//property[@name="wizardPageDescription"]/*'/>
		public string PageDescription
		{
			get
			{
				return "Create a new Application under an existing web site.";
			}
		}

		/// <summary>
		/// Called by the wizard when the page is first shown.
		/// </summary>
		/// <include file='..\DocComments.xml' path='//method[@name="wizardPageOnPageShow"]/*'/>
		public void OnPageShow( WizardData data )
		{
			// Runs on every showing, so the message repeats each time the page is shown while no
			// sites exist. Nothing here re-enables the three controls once they are disabled.
			if ( this.siteListComboBoxExistingWebSites.Count == 0 )
			{
				MessageBox.Show( "There are no web sites defined in IIS - you cannot create an application", "No web sites defined", MessageBoxButtons.OK, MessageBoxIcon.Error );
				this.siteListComboBoxExistingWebSites.Enabled = false;
				this.textBoxName.Enabled = false;
				this.folderBrowserTextBoxPath.Enabled = false;
			}
		}

		/// <summary>
		/// Called by the wizard when the page is going to be hidden - Should put any collected data into the wizard data object.
		/// </summary>
		/// <include file='..\DocComments.xml' path='//method[@name="wizardPageOnPageHide"]/*'/>
		public void OnPageHide( WizardData data )
		{
			// These keys are how later steps find the collected values, so renaming one here means
			// renaming it wherever it is read.
			data.SetValue( "Site", this.siteListComboBoxExistingWebSites.SelectedSite );
			data.SetValue( "Name", this.textBoxName.Text );
			data.SetValue( "Path", this.folderBrowserTextBoxPath.SelectedPath );
		}

		/// <summary>
		/// Called by the wizard to determine if the page should be skiped.
		/// </summary>
		/// <include file='..\DocComments.xml' path='//method[@name="wizardPageShouldSkip"]/*'/>
		public bool ShouldSkip( WizardData data )
		{
			// The page is offered only when an earlier step stored AddApplication under
			// "ConfigurationType"; every other configuration type skips it.
			return ( data.GetValue<IISConfigurationType>( "ConfigurationType" ) != IISConfigurationType.NewApplication );
		}

		/// <summary>
		/// Called by the wizard to ensure that all the page contains valid values - adds any validation error messages to the list.
		/// </summary>
		/// <include file='..\DocComments.xml' path='//method[@name="wizardPageValidateValues"]/*'/>
		public void ValidateValues( List<string> validationErrors )
		{
			// IsNullOrEmpty lets a name or path of only spaces through. No check is made that the
			// folder exists, so a new folder is accepted.
			if ( this.siteListComboBoxExistingWebSites.SelectedSite == null )
				validationErrors.Add( "You must select the existing web site to create the new application under." );

			if ( String.IsNullOrEmpty( this.textBoxName.Text ) )
				validationErrors.Add( "You must provide the name of the new application." );

			if ( String.IsNullOrEmpty( this.folderBrowserTextBoxPath.SelectedPath ) )
				validationErrors.Add( "You must provide the physical path to the location where the application files are to be stored." );
		}
		#endregion
		#region Protected Methods

		/// <summary>
		/// Disposes of the resources (other than memory) used by
		/// the <see cref="T:System.Windows.Forms.UserControl" />.
		/// </summary>
		/// <param name="disposing">
		/// true to release both managed and unmanaged resources; false to release only unmanaged resources.
		/// </param>
		protected override void Dispose( bool disposing )
		{
			if ( disposing && (components != null) )
			{
				components.Dispose();
			}
			base.Dispose( disposing );
		}
		#endregion
		#region Private Methods
		#region Component Designer generated code

		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.labelExistingWebSite = new System.Windows.Forms.Label();
			this.labelExistingWebSiteHint = new System.Windows.Forms.Label();
			this.labelName = new System.Windows.Forms.Label();
			this.textBoxName = new System.Windows.Forms.TextBox();
			this.labelNameHint = new System.Windows.Forms.Label();
			this.labelPath = new System.Windows.Forms.Label();
			this.labelPathHint = new System.Windows.Forms.Label();
			this.folderBrowserTextBoxPath = new FinalBuilderServer.Configuration.Controls.FolderBrowserTextBox();
			this.siteListComboBoxExistingWebSites = new FinalBuilderServer.Configuration.Controls.SiteListComboBox();
			this.SuspendLayout();
			// 
			// labelExistingWebSite
			// 
			this.labelExistingWebSite.AutoSize = true;
			this.labelExistingWebSite.Location = new System.Drawing.Point( 3, 0 );
			this.labelExistingWebSite.Name = "labelExistingWebSite";
			this.labelExistingWebSite.Size = new System.Drawing.Size( 90, 13 );
			this.labelExistingWebSite.TabIndex = 0;
			this.labelExistingWebSite.Text = "Existing Web Site";
			// 
			// labelExistingWebSiteHint
			// 
			this.labelExistingWebSiteHint.AutoSize = true;
			this.labelExistingWebSiteHint.ForeColor = System.Drawing.SystemColors.GrayText;
			this.labelExistingWebSiteHint.Location = new System.Drawing.Point( 3, 41 );
			this.labelExistingWebSiteHint.Name = "labelExistingWebSiteHint";
			this.labelExistingWebSiteHint.Size = new System.Drawing.Size( 279, 13 );
			this.labelExistingWebSiteHint.TabIndex = 2;
			this.labelExistingWebSiteHint.Text = "The existing web site to create the new application under.";
			// 
			// labelName
			// 
			this.labelName.AutoSize = true;
			this.labelName.Location = new System.Drawing.Point( 3, 64 );
			this.labelName.Name = "labelName";
			this.labelName.Size = new System.Drawing.Size( 35, 13 );
			this.labelName.TabIndex = 3;
			this.labelName.Text = "Name";
			// 
			// textBoxName
			// 
			this.textBoxName.Anchor = ( (System.Windows.Forms.AnchorStyles)( ( ( System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left )
						| System.Windows.Forms.AnchorStyles.Right ) ) );
			this.textBoxName.Location = new System.Drawing.Point( 6, 81 );
			this.textBoxName.Name = "textBoxName";
			this.textBoxName.Size = new System.Drawing.Size( 441, 20 );
			this.textBoxName.TabIndex = 4;
			// 
			// labelNameHint
			// 
			this.labelNameHint.AutoSize = true;
			this.labelNameHint.ForeColor = System.Drawing.SystemColors.GrayText;
			this.labelNameHint.Location = new System.Drawing.Point( 3, 104 );
			this.labelNameHint.Name = "labelNameHint";
			this.labelNameHint.Size = new System.Drawing.Size( 188, 13 );
			this.labelNameHint.TabIndex = 5;
			this.labelNameHint.Text = "The name to give the new application.";
			// 
			// labelPath
			// 
			this.labelPath.AutoSize = true;
			this.labelPath.Location = new System.Drawing.Point( 3, 126 );
			this.labelPath.Name = "labelPath";
			this.labelPath.Size = new System.Drawing.Size( 29, 13 );
			this.labelPath.TabIndex = 7;
			this.labelPath.Text = "Path";
			// 
			// labelPathHint
			// 
			this.labelPathHint.AutoSize = true;
			this.labelPathHint.ForeColor = System.Drawing.SystemColors.GrayText;
			this.labelPathHint.Location = new System.Drawing.Point( 3, 167 );
			this.labelPathHint.Name = "labelPathHint";
			this.labelPathHint.Size = new System.Drawing.Size( 299, 13 );
			this.labelPathHint.TabIndex = 8;
			this.labelPathHint.Text = "The physical path to the location where the files will be stored.";
			// 
			// folderBrowserTextBoxPath
			// 
			this.folderBrowserTextBoxPath.Anchor = ( (System.Windows.Forms.AnchorStyles)( ( ( System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left )
						| System.Windows.Forms.AnchorStyles.Right ) ) );
			this.folderBrowserTextBoxPath.Description = null;
			this.folderBrowserTextBoxPath.Location = new System.Drawing.Point( 6, 142 );
			this.folderBrowserTextBoxPath.Name = "folderBrowserTextBoxPath";
			this.folderBrowserTextBoxPath.ShowNewButton = true;
			this.folderBrowserTextBoxPath.Size = new System.Drawing.Size( 438, 24 );
			this.folderBrowserTextBoxPath.TabIndex = 6;
			// 
			// siteListComboBoxExistingWebSites
			// 
			this.siteListComboBoxExistingWebSites.Anchor = ( (System.Windows.Forms.AnchorStyles)( ( ( System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left )
						| System.Windows.Forms.AnchorStyles.Right ) ) );
			this.siteListComboBoxExistingWebSites.Handler = null;
			this.siteListComboBoxExistingWebSites.Location = new System.Drawing.Point( 6, 17 );
			this.siteListComboBoxExistingWebSites.Name = "siteListComboBoxExistingWebSites";
			this.siteListComboBoxExistingWebSites.Size = new System.Drawing.Size( 441, 21 );
			this.siteListComboBoxExistingWebSites.TabIndex = 1;
			// 
			// IIS7WizardPageCreateNewApplication
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF( 6F, 13F );
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add( this.labelPathHint );
			this.Controls.Add( this.labelPath );
			this.Controls.Add( this.folderBrowserTextBoxPath );
			this.Controls.Add( this.labelNameHint );
			this.Controls.Add( this.textBoxName );
			this.Controls.Add( this.labelName );
			this.Controls.Add( this.labelExistingWebSiteHint );
			this.Controls.Add( this.siteListComboBoxExistingWebSites );
			this.Controls.Add( this.labelExistingWebSite );
			this.Name = "IIS7WizardPageCreateNewApplication";
			this.Size = new System.Drawing.Size( 450, 254 );
			this.ResumeLayout( false );
			this.PerformLayout();
		}

		#endregion
		#endregion
		#region Fields
		private System.ComponentModel.IContainer components;
		private Label labelExistingWebSite;
		private SiteListComboBox siteListComboBoxExistingWebSites;
		private Label labelExistingWebSiteHint;
		private Label labelName;
		private TextBox textBoxName;
		private Label labelNameHint;
		private FolderBrowserTextBox folderBrowserTextBoxPath;
		private Label labelPath;
		private Label labelPathHint;
		#endregion

	}
}
