using System;
using System.Collections.Generic;

namespace FinalBuilderServer.Configuration.Web.Handlers
{
    partial class IIS6WizardPageCreateVirtualDirectory
    {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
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

        #endregion

        private System.Windows.Forms.Label labelName;
        private System.Windows.Forms.TextBox textBoxName;
        private System.Windows.Forms.Label labelNameHint;
        private System.Windows.Forms.Label labelPath;
        private Configuration.Controls.FolderBrowserTextBox folderBrowserTextBoxPath;
        private System.Windows.Forms.Label labelPathHint;
        private System.Windows.Forms.Label labelExistingWebSite;
        private Configuration.Controls.SiteListComboBox siteListComboBoxSites;
        private System.Windows.Forms.Label labelExistingWebSiteHint;
    }

    [WizardPage(2, typeof(IIS6ConfigurationHandler))]
    public partial class IIS6WizardPageCreateVirtualDirectory : System.Windows.Forms.UserControl, FinalBuilderServer.Configuration.Wizard.IWizardPage
    {
        public IIS6WizardPageCreateVirtualDirectory()
        {
            InitializeComponent();
            textBoxName.Text = "FBServer7";
            folderBrowserTextBoxPath.SelectedPath = System.IO.Path.Combine(Utilities.GetSystemDrive(), @"Inetpub\FBServer7");
        }


        #region IWizardPage Members

        public string PageName
        {
            get { return "Create new Virtual Directory"; }
        }


        public string PageDescription
        {
            get { return "Create a new Virtual Directory under an existing web site."; }
        }

        public bool ShouldSkip(FinalBuilderServer.Configuration.Wizard.WizardData data)
        {
            return (data.Exists("ConfigurationType") && data.GetValue<IISConfigurationType>("ConfigurationType") != IISConfigurationType.NewVirtualDirectory);
        }


        public void Initialise(FinalBuilderServer.Configuration.Wizard.WizardDialog dialog)
        {
            IISConfigurationWizardDialog configDialog = dialog as IISConfigurationWizardDialog;
            if (configDialog != null)
            {
                siteListComboBoxSites.Handler = configDialog.Handler;
            }            
        }
        
        

        public void OnPageShow(FinalBuilderServer.Configuration.Wizard.WizardData data)
        {
        }

        public void OnPageHide(FinalBuilderServer.Configuration.Wizard.WizardData data)
        {
            data.SetValue("Name", this.textBoxName.Text);
            data.SetValue("Site", siteListComboBoxSites.SelectedSite);
            data.SetValue("Path", folderBrowserTextBoxPath.SelectedPath);
        }       

        public void ValidateValues(List<string> validationErrors)
        {
            if (siteListComboBoxSites.SelectedSiteIndex == -1)
                validationErrors.Add("The existing web site which the virtual directory will be created in must be provided.");

            if (String.IsNullOrEmpty(textBoxName.Text))
                validationErrors.Add("You must provide the name that will given to the virtual directory.");

            if (String.IsNullOrEmpty(folderBrowserTextBoxPath.SelectedPath))
                validationErrors.Add("You must specify the path to the directory where you want the virtual directory to be located.");
        }
        #endregion
    }
}
