/*
 * Collects the web site, existing application, name and physical path for a new IIS 7 virtual
 * directory as one page of the configuration wizard. Initialise takes the IIS7ConfigurationHandler
 * from the hosting IISConfigurationWizardDialog and passes it to the site combo box, and each site
 * change, or showing the page, refills the application list from the handler's GetApplications.
 * OnPageHide stores the four values in WizardData under "Site", "Application", "Name" and "Path".
 * ShouldSkip hides the page unless the stored ConfigurationType is NewVirtualDirectory. Initialise
 * must run before OnPageShow, or no handler is set and the application list stays empty.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Windows.Forms;

using FinalBuilderServer.Configuration.Controls;
using FinalBuilderServer.Configuration.Wizard;

namespace FinalBuilderServer.Configuration.Web.Handlers
{
	/// <summary>
	/// Wizard page to allow specifying the details to create a new virtual directory.
	/// </summary>
	/// <include file='..\DocComments.xml' path='//class[@name="wizardPage"]/*'/>
	[WizardPage( 3, typeof( IIS7ConfigurationHandler ) )]
	public class IIS7WizardPageCreateNewVirtualDirectory : UserControl, IWizardPage
	{
		/// <summary>
		/// Stays null when the dialog is not an IISConfigurationWizardDialog or its Handler is not
		/// an IIS7ConfigurationHandler; the site-change handler then does nothing.
		/// </summary>
		private IIS7ConfigurationHandler _handler;

		#region Constructors

		/// <summary>
		/// Create a new instance of the <see cref="IIS7WizardPageCreateNewVirtualDirectory"/>.
		/// </summary>
		public IIS7WizardPageCreateNewVirtualDirectory()
			: base()
		{
			// The controls only exist after this call, so the default values below must be set
			// after it.
			this.InitializeComponent();

			this.textBoxName.Text = "FBServer7";
			// The default physical path is Inetpub\FBServer7 combined onto the drive that
			// Utilities.GetSystemDrive returns.
			this.folderBrowserTextBoxPath.SelectedPath = Path.Combine( Utilities.GetSystemDrive(), "Inetpub\\FBServer7" );
		}

		#endregion
		#region Event Handlers

		/// <summary>
		/// Called when the selected website has changed.
		/// </summary>
		private void siteListComboBoxExistingWebSite_SelectedSiteChanged( object sender, FinalBuilderServer.Configuration.Controls.SiteChangedEventArgs e )
		{
			// With no handler there is nowhere to load applications from, so the list keeps
			// whatever it held before.
			if ( _handler != null )
			{
				//- Get a list of applications for the selected site.
				comboBoxExistingApplications.Items.Clear();
				// The list is cleared first so that applications of the previously selected site
				// do not stay mixed in.
				comboBoxExistingApplications.Items.AddRange( _handler.GetApplications( e.SelectedSite.SiteName ) );
				// Preselects the first application returned, so a value is already chosen if the
				// user moves on without touching this list.
				comboBoxExistingApplications.SelectedIndex = 0;
			}
		}

		#endregion
		#region IWizardPage Members

		/// <summary>
		/// Initialise the implementing control.
		/// </summary>
		/// <include file='..\DocComments.xml' path='//method[@name="wizardPageInitialise"]/*'/>
		public void Initialise( WizardDialog dialog )
		{
			IISConfigurationWizardDialog iisConfigurationDialog = dialog as IISConfigurationWizardDialog;

			if ( iisConfigurationDialog != null )
			{
				_handler = iisConfigurationDialog.Handler as IIS7ConfigurationHandler;

				// The site combo box needs the handler to list the sites; it is set only when a
				// handler was found.
				this.siteListComboBoxExistingWebSite.Handler = _handler;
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
				return "Create new Virtual Directory";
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
				return "Create a new virtual directory in an existing application under an existing web site.";
			}
		}

		/// <summary>
		/// Called by the wizard when the page is first shown.
		/// </summary>
		/// <include file='..\DocComments.xml' path='//method[@name="wizardPageOnPageShow"]/*'/>
		public void OnPageShow( WizardData data )
		{
			//- Update the application list.
			siteListComboBoxExistingWebSite_SelectedSiteChanged( this, new SiteChangedEventArgs( this.siteListComboBoxExistingWebSite.SelectedSite ) );
		}

		/// <summary>
		/// Called by the wizard when the page is going to be hidden - Should put any collected data into the wizard data object.
		/// </summary>
		/// <include file='..\DocComments.xml' path='//method[@name="wizardPageOnPageHide"]/*'/>
		public void OnPageHide( WizardData data )
		{
			data.SetValue( "Site", this.siteListComboBoxExistingWebSite.SelectedSite );
			// Stores the selected object exactly as GetApplications returned it.
			data.SetValue( "Application", this.comboBoxExistingApplications.SelectedItem );
			data.SetValue( "Name", this.textBoxName.Text );
			data.SetValue( "Path", this.folderBrowserTextBoxPath.SelectedPath );
		}

		/// <summary>
		/// Called by the wizard to determine if the page should be skiped.
		/// </summary>
		/// <include file='..\DocComments.xml' path='//method[@name="wizardPageShouldSkip"]/*'/>
		public bool ShouldSkip( WizardData data )
		{
			// The page is shown only for the NewVirtualDirectory choice stored earlier under
			// "ConfigurationType"; for any other choice the wizard skips it.
			return ( data.GetValue<IISConfigurationType>( "ConfigurationType" ) != IISConfigurationType.NewVirtualDirectory );
		}

		/// <summary>
		/// Called by the wizard to ensure that all the page contains valid values - adds any validation error messages to the list.
		/// </summary>
		/// <include file='..\DocComments.xml' path='//method[@name="wizardPageValidateValues"]/*'/>
		public void ValidateValues( List<string> validationErrors )
		{
			// Only the path and the name are checked here; the site and the application are not
			// validated on this page.
			if ( String.IsNullOrEmpty( this.folderBrowserTextBoxPath.SelectedPath ) )
				validationErrors.Add( "You must provide the path where the virtual directory files will reside." );

			if ( String.IsNullOrEmpty( this.textBoxName.Text ) )
				validationErrors.Add( "A name to give the new virtual directory must be provided." );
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
			this.siteListComboBoxExistingWebSite = new FinalBuilderServer.Configuration.Controls.SiteListComboBox();
			this.labelExistingApplication = new System.Windows.Forms.Label();
			this.comboBoxExistingApplications = new System.Windows.Forms.ComboBox();
			this.labelExistingApplicationHint = new System.Windows.Forms.Label();
			this.labelName = new System.Windows.Forms.Label();
			this.textBoxName = new System.Windows.Forms.TextBox();
			this.labelNameHint = new System.Windows.Forms.Label();
			this.folderBrowserTextBoxPath = new FinalBuilderServer.Configuration.Controls.FolderBrowserTextBox();
			this.labelPath = new System.Windows.Forms.Label();
			this.labelPathHint = new System.Windows.Forms.Label();
			this.SuspendLayout();
			// 
			// labelExistingWebSite
			// 
			this.labelExistingWebSite.AutoSize = true;
			this.labelExistingWebSite.Location = new System.Drawing.Point( 3, 0 );
			this.labelExistingWebSite.Name = "labelExistingWebSite";
			this.labelExistingWebSite.Size = new System.Drawing.Size( 90, 13 );
			this.labelExistingWebSite.TabIndex = 1;
			this.labelExistingWebSite.Text = "Existing Web Site";
			// 
			// labelExistingWebSiteHint
			// 
			this.labelExistingWebSiteHint.AutoSize = true;
			this.labelExistingWebSiteHint.ForeColor = System.Drawing.SystemColors.GrayText;
			this.labelExistingWebSiteHint.Location = new System.Drawing.Point( 3, 40 );
			this.labelExistingWebSiteHint.Name = "labelExistingWebSiteHint";
			this.labelExistingWebSiteHint.Size = new System.Drawing.Size( 436, 13 );
			this.labelExistingWebSiteHint.TabIndex = 2;
			this.labelExistingWebSiteHint.Text = "Select the web site which contains the application to create the new virtual dire" +
					"ctory under.";
			// 
			// siteListComboBoxExistingWebSite
			// 
			this.siteListComboBoxExistingWebSite.Anchor = ( (System.Windows.Forms.AnchorStyles)( ( ( System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left )
						| System.Windows.Forms.AnchorStyles.Right ) ) );
			this.siteListComboBoxExistingWebSite.Handler = null;
			this.siteListComboBoxExistingWebSite.Location = new System.Drawing.Point( 6, 16 );
			this.siteListComboBoxExistingWebSite.Name = "siteListComboBoxExistingWebSite";
			this.siteListComboBoxExistingWebSite.Size = new System.Drawing.Size( 441, 21 );
			this.siteListComboBoxExistingWebSite.TabIndex = 0;
			this.siteListComboBoxExistingWebSite.SelectedSiteChanged += new System.EventHandler<FinalBuilderServer.Configuration.Controls.SiteChangedEventArgs>( this.siteListComboBoxExistingWebSite_SelectedSiteChanged );
			// 
			// labelExistingApplication
			// 
			this.labelExistingApplication.AutoSize = true;
			this.labelExistingApplication.Location = new System.Drawing.Point( 3, 62 );
			this.labelExistingApplication.Name = "labelExistingApplication";
			this.labelExistingApplication.Size = new System.Drawing.Size( 98, 13 );
			this.labelExistingApplication.TabIndex = 3;
			this.labelExistingApplication.Text = "Existing Application";
			// 
			// comboBoxExistingApplications
			// 
			this.comboBoxExistingApplications.Anchor = ( (System.Windows.Forms.AnchorStyles)( ( ( System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left )
						| System.Windows.Forms.AnchorStyles.Right ) ) );
			this.comboBoxExistingApplications.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.comboBoxExistingApplications.FormattingEnabled = true;
			this.comboBoxExistingApplications.Location = new System.Drawing.Point( 6, 79 );
			this.comboBoxExistingApplications.Name = "comboBoxExistingApplications";
			this.comboBoxExistingApplications.Size = new System.Drawing.Size( 441, 21 );
			this.comboBoxExistingApplications.TabIndex = 4;
			// 
			// labelExistingApplicationHint
			// 
			this.labelExistingApplicationHint.AutoSize = true;
			this.labelExistingApplicationHint.ForeColor = System.Drawing.SystemColors.GrayText;
			this.labelExistingApplicationHint.Location = new System.Drawing.Point( 3, 103 );
			this.labelExistingApplicationHint.Name = "labelExistingApplicationHint";
			this.labelExistingApplicationHint.Size = new System.Drawing.Size( 378, 13 );
			this.labelExistingApplicationHint.TabIndex = 5;
			this.labelExistingApplicationHint.Text = "Select the existing application which the new virtual directory will be created i" +
					"n.";
			// 
			// labelName
			// 
			this.labelName.AutoSize = true;
			this.labelName.Location = new System.Drawing.Point( 3, 125 );
			this.labelName.Name = "labelName";
			this.labelName.Size = new System.Drawing.Size( 35, 13 );
			this.labelName.TabIndex = 6;
			this.labelName.Text = "Name";
			// 
			// textBoxName
			// 
			this.textBoxName.Location = new System.Drawing.Point( 6, 141 );
			this.textBoxName.Name = "textBoxName";
			this.textBoxName.Size = new System.Drawing.Size( 441, 20 );
			this.textBoxName.TabIndex = 7;
			// 
			// labelNameHint
			// 
			this.labelNameHint.AutoSize = true;
			this.labelNameHint.ForeColor = System.Drawing.SystemColors.GrayText;
			this.labelNameHint.Location = new System.Drawing.Point( 3, 164 );
			this.labelNameHint.Name = "labelNameHint";
			this.labelNameHint.Size = new System.Drawing.Size( 255, 13 );
			this.labelNameHint.TabIndex = 8;
			this.labelNameHint.Text = "The name that the new virtual directory will be given.";
			// 
			// folderBrowserTextBoxPath
			// 
			this.folderBrowserTextBoxPath.Anchor = ( (System.Windows.Forms.AnchorStyles)( ( ( System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left )
						| System.Windows.Forms.AnchorStyles.Right ) ) );
			this.folderBrowserTextBoxPath.Description = null;
			this.folderBrowserTextBoxPath.Location = new System.Drawing.Point( 6, 202 );
			this.folderBrowserTextBoxPath.Name = "folderBrowserTextBoxPath";
			this.folderBrowserTextBoxPath.ShowNewButton = true;
			this.folderBrowserTextBoxPath.Size = new System.Drawing.Size( 441, 24 );
			this.folderBrowserTextBoxPath.TabIndex = 9;
			// 
			// labelPath
			// 
			this.labelPath.AutoSize = true;
			this.labelPath.Location = new System.Drawing.Point( 3, 186 );
			this.labelPath.Name = "labelPath";
			this.labelPath.Size = new System.Drawing.Size( 29, 13 );
			this.labelPath.TabIndex = 10;
			this.labelPath.Text = "Path";
			// 
			// labelPathHint
			// 
			this.labelPathHint.AutoSize = true;
			this.labelPathHint.ForeColor = System.Drawing.SystemColors.GrayText;
			this.labelPathHint.Location = new System.Drawing.Point( 3, 227 );
			this.labelPathHint.Name = "labelPathHint";
			this.labelPathHint.Size = new System.Drawing.Size( 299, 13 );
			this.labelPathHint.TabIndex = 11;
			this.labelPathHint.Text = "The physical path to the location where the files will be stored.";
			// 
			// IIS7WizardPageCreateNewVirtualDirectory
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF( 6F, 13F );
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add( this.labelPathHint );
			this.Controls.Add( this.labelPath );
			this.Controls.Add( this.folderBrowserTextBoxPath );
			this.Controls.Add( this.labelNameHint );
			this.Controls.Add( this.textBoxName );
			this.Controls.Add( this.labelName );
			this.Controls.Add( this.labelExistingApplicationHint );
			this.Controls.Add( this.comboBoxExistingApplications );
			this.Controls.Add( this.labelExistingApplication );
			this.Controls.Add( this.labelExistingWebSiteHint );
			this.Controls.Add( this.labelExistingWebSite );
			this.Controls.Add( this.siteListComboBoxExistingWebSite );
			this.Name = "IIS7WizardPageCreateNewVirtualDirectory";
			this.Size = new System.Drawing.Size( 450, 254 );
			this.ResumeLayout( false );
			this.PerformLayout();

		}
		#endregion
		#endregion

		private System.ComponentModel.IContainer components;
		/// <summary>
		/// Its SelectedSiteChanged event is wired in InitializeComponent to the handler that
		/// refreshes comboBoxExistingApplications.
		/// </summary>
		private SiteListComboBox siteListComboBoxExistingWebSite;
		private Label labelExistingWebSite;
		private Label labelExistingWebSiteHint;
		private Label labelExistingApplication;
		/// <summary>
		/// Set to DropDownList, so the user can only pick an application loaded from the handler
		/// and cannot type a name.
		/// </summary>
		private ComboBox comboBoxExistingApplications;
		private Label labelExistingApplicationHint;
		private Label labelName;
		private TextBox textBoxName;
		private Label labelNameHint;
		private FolderBrowserTextBox folderBrowserTextBoxPath;
		private Label labelPath;
		private Label labelPathHint;
	}
}
