/*
 * A wizard page that collects the web site, name and physical path for a new IIS 5.1 virtual
 * directory. The constructor fills in a default name and path, and Initialise hands the dialog's
 * handler to the site combo box so it can list sites. When the page is left, OnPageHide stores the
 * choices in WizardData under fixed keys that IIS51WizardPageSummary and IIS51WizardPageWriter
 * read back. ValidateValues appends a message for each missing value rather than stopping at the
 * first.
 */
namespace FinalBuilderServer.Configuration.Web.Handlers
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.IO;
    using System.Windows.Forms;

    /// <summary>
    /// Order 0 puts this page before IIS51WizardPageSummary, which is order 1 and reads the values
    /// stored here.
    /// </summary>
    [WizardPage(0, typeof(IIS51ConfigurationHandler))]
    public class IIS51WizardPageCreateVirtualDirectory : UserControl, Wizard.IWizardPage
    {
        #region Class Data
        private IContainer components = null;

        private Label labelName;
        private TextBox textBoxName;
        private Label labelNameHint;

        private Label labelPath;
        private Controls.FolderBrowserTextBox folderBrowserTextBoxPath;
        private Label labelPathHint;

        private Label labelExistingWebSite;
        /// <summary>
        /// Its Handler starts as null from InitializeComponent and is set only in Initialise.
        /// </summary>
        private Controls.SiteListComboBox siteListComboBoxSites;
        private Label labelExistingWebSiteHint;
        #endregion

        //==========================================================
        public IIS51WizardPageCreateVirtualDirectory()
            : base()
        {
            this.InitializeComponent();

            // Defaults are set after InitializeComponent so the designer values do not overwrite
            // them; if GetSystemDrive returns "C:\" the default path becomes
            // "C:\Inetpub\FBServer7".
            this.textBoxName.Text = "FBServer7";
            this.folderBrowserTextBoxPath.SelectedPath = Path.Combine(Utilities.GetSystemDrive(), "Inetpub\\FBServer7");
        }

        #region Implementation of IWizardPage
        //==========================================================
        public string PageName
        {
            get
            {
                return "Create new Virtual Directory";
            }
        }

        //==========================================================
        public string PageDescription
        {
            get
            {
                return "Create a new Virtual Directory under an existing web site.";
            }
        }

        //==========================================================
        public bool ShouldSkip(Wizard.WizardData data)
        {
            // This page is never skipped, so the site, name and path are always collected.
            return false;
        }

        //==========================================================
        public void Initialise(Wizard.WizardDialog dialog)
        {
            // Only an IISConfigurationWizardDialog provides a handler; any other dialog leaves the
            // combo box without one.
            IISConfigurationWizardDialog iisDialog = dialog as IISConfigurationWizardDialog;

            if (iisDialog != null)
                this.siteListComboBoxSites.Handler = iisDialog.Handler;
        }
        #endregion

        #region Implementation of Wizard.IWizardPageForward
        //==========================================================
        public void OnPageShow(Wizard.WizardData data)
        {
        }

        //==========================================================
        public void OnPageHide(Wizard.WizardData data)
        {
            // The keys "Name", "Site" and "Path" must match those read by the summary page and the
            // writer; "Site" holds the whole Site object, whose SiteIndex and SiteName are used
            // later.
            data.SetValue("ConfigurationType", IISConfigurationType.NewVirtualDirectory);
            data.SetValue("Name", this.textBoxName.Text);
            data.SetValue("Site", this.siteListComboBoxSites.SelectedSite);
            data.SetValue("Path", this.folderBrowserTextBoxPath.SelectedPath);
        }

        //==========================================================
        public void ValidateValues(List<string> validationErrors)
        {
            // A SelectedSiteIndex of -1 means no site is selected in the combo box.
            if (this.siteListComboBoxSites.SelectedSiteIndex == -1)
                validationErrors.Add("The existing web site which the virtual directory " +
                    "will be created in must be provided.");

            // Only empty or null text is rejected; a name of spaces passes.
            if (String.IsNullOrEmpty(this.textBoxName.Text))
                validationErrors.Add("You must provide the name that will given to the " +
                    "virtual directory.");

            // The path is checked for emptiness only, not for whether the folder exists.
            if (String.IsNullOrEmpty(this.folderBrowserTextBoxPath.SelectedPath))
                validationErrors.Add("You must specify the path to the directory where you " +
                    "want the virtual directory to be located.");
        }
        #endregion

        //==========================================================
        protected override void Dispose(bool disposing)
        {
            // Disposes the container only on an explicit Dispose, then lets the base class release
            // the child controls.
            if (disposing && (components != null))
                components.Dispose();

            base.Dispose(disposing);
        }

        //==========================================================
        private void InitializeComponent()
        {
            this.labelName = new System.Windows.Forms.Label();
            this.textBoxName = new System.Windows.Forms.TextBox();
            this.labelNameHint = new System.Windows.Forms.Label();
            this.labelPath = new System.Windows.Forms.Label();
            this.labelPathHint = new System.Windows.Forms.Label();
            this.labelExistingWebSite = new System.Windows.Forms.Label();
            this.labelExistingWebSiteHint = new System.Windows.Forms.Label();
            this.siteListComboBoxSites = new FinalBuilderServer.Configuration.Controls.SiteListComboBox();
            this.folderBrowserTextBoxPath = new FinalBuilderServer.Configuration.Controls.FolderBrowserTextBox();
            this.SuspendLayout();
            // 
            // labelName
            // 
            this.labelName.AutoSize = true;
            this.labelName.Location = new System.Drawing.Point(3, 72);
            this.labelName.Name = "labelName";
            this.labelName.Size = new System.Drawing.Size(35, 13);
            this.labelName.TabIndex = 0;
            this.labelName.Text = "Name";
            // 
            // textBoxName
            // 
            this.textBoxName.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.textBoxName.Location = new System.Drawing.Point(6, 89);
            this.textBoxName.Name = "textBoxName";
            this.textBoxName.Size = new System.Drawing.Size(440, 20);
            this.textBoxName.TabIndex = 1;
            // 
            // labelNameHint
            // 
            this.labelNameHint.AutoSize = true;
            this.labelNameHint.ForeColor = System.Drawing.SystemColors.GrayText;
            this.labelNameHint.Location = new System.Drawing.Point(3, 112);
            this.labelNameHint.Name = "labelNameHint";
            this.labelNameHint.Size = new System.Drawing.Size(208, 13);
            this.labelNameHint.TabIndex = 2;
            this.labelNameHint.Text = "The name to give the new virtual directory.";
            // 
            // labelPath
            // 
            this.labelPath.AutoSize = true;
            this.labelPath.Location = new System.Drawing.Point(3, 135);
            this.labelPath.Name = "labelPath";
            this.labelPath.Size = new System.Drawing.Size(29, 13);
            this.labelPath.TabIndex = 3;
            this.labelPath.Text = "Path";
            // 
            // labelPathHint
            // 
            this.labelPathHint.AutoSize = true;
            this.labelPathHint.ForeColor = System.Drawing.SystemColors.GrayText;
            this.labelPathHint.Location = new System.Drawing.Point(3, 176);
            this.labelPathHint.Name = "labelPathHint";
            this.labelPathHint.Size = new System.Drawing.Size(353, 13);
            this.labelPathHint.TabIndex = 5;
            this.labelPathHint.Text = "The phyical path to the location where you would like the virtual directory.";
            // 
            // labelExistingWebSite
            // 
            this.labelExistingWebSite.AutoSize = true;
            this.labelExistingWebSite.Location = new System.Drawing.Point(3, 9);
            this.labelExistingWebSite.Name = "labelExistingWebSite";
            this.labelExistingWebSite.Size = new System.Drawing.Size(90, 13);
            this.labelExistingWebSite.TabIndex = 6;
            this.labelExistingWebSite.Text = "Existing Web Site";
            // 
            // labelExistingWebSiteHint
            // 
            this.labelExistingWebSiteHint.AutoSize = true;
            this.labelExistingWebSiteHint.ForeColor = System.Drawing.SystemColors.GrayText;
            this.labelExistingWebSiteHint.Location = new System.Drawing.Point(3, 50);
            this.labelExistingWebSiteHint.Name = "labelExistingWebSiteHint";
            this.labelExistingWebSiteHint.Size = new System.Drawing.Size(301, 13);
            this.labelExistingWebSiteHint.TabIndex = 8;
            this.labelExistingWebSiteHint.Text = "Select the web site which will contain the new virtual directory.";
            // 
            // siteListComboBoxSites
            // 
            this.siteListComboBoxSites.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.siteListComboBoxSites.Handler = null;
            this.siteListComboBoxSites.Location = new System.Drawing.Point(6, 26);
            this.siteListComboBoxSites.Name = "siteListComboBoxSites";
            this.siteListComboBoxSites.Size = new System.Drawing.Size(440, 21);
            this.siteListComboBoxSites.TabIndex = 7;
            // 
            // folderBrowserTextBoxPath
            // 
            this.folderBrowserTextBoxPath.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.folderBrowserTextBoxPath.Description = null;
            this.folderBrowserTextBoxPath.Location = new System.Drawing.Point(6, 151);
            this.folderBrowserTextBoxPath.Name = "folderBrowserTextBoxPath";
            this.folderBrowserTextBoxPath.ShowNewButton = true;
            this.folderBrowserTextBoxPath.Size = new System.Drawing.Size(440, 24);
            this.folderBrowserTextBoxPath.TabIndex = 4;
            // 
            // IIS6WizardPageCreateVirtualDirectory
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.labelExistingWebSiteHint);
            this.Controls.Add(this.siteListComboBoxSites);
            this.Controls.Add(this.labelExistingWebSite);
            this.Controls.Add(this.labelPathHint);
            this.Controls.Add(this.folderBrowserTextBoxPath);
            this.Controls.Add(this.labelPath);
            this.Controls.Add(this.labelNameHint);
            this.Controls.Add(this.textBoxName);
            this.Controls.Add(this.labelName);
            this.Name = "IIS6WizardPageCreateVirtualDirectory";
            this.Size = new System.Drawing.Size(450, 254);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
