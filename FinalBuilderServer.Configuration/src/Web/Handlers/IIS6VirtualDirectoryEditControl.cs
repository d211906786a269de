/*
 * A WinForms control for editing an existing IIS 6 virtual directory setup, matched by attribute
 * to IIS6ConfigurationHandler and the NewVirtualDirectory configuration type. It mirrors
 * IIS51EditControl: LoadExistingValues shows the name and path and looks up the web site name by
 * WebSiteIndex, and SaveValues writes back only the path. Both methods ignore handlers that are
 * not IIS6ConfigurationHandler.
 */
namespace FinalBuilderServer.Configuration.Web.Handlers
{
    using System;
    using System.ComponentModel;
    using System.Windows.Forms;

    [WebConfigurationControl(typeof(IIS6ConfigurationHandler), IISConfigurationType.NewVirtualDirectory)]
    public class IIS6VirtualDirectoryEditControl : UserControl, IHandlerEditControl
    {
        #region Class Data
        /// <summary>
        /// Never filled by InitializeComponent, so it stays null and Dispose skips it.
        /// </summary>
        private IContainer components = null;

        private Label labelWebSiteName;
        private TextBox textBoxWebSiteName;
        private Label labelWebSiteNameHint;

        private Label labelName;
        /// <summary>
        /// Read-only, like the web site box, so the name cannot be changed after creation.
        /// </summary>
        private TextBox textBoxVirtualDirectoryName;
        private Controls.FolderBrowserTextBox folderBrowserTextBoxPath;
        private Label labelNameHint;

        private Label labelPath;
        private Label labelPathHint;
        #endregion
        
        //==========================================================
        public IIS6VirtualDirectoryEditControl()
            : base()
        {
            this.InitializeComponent();
        }

        //==========================================================
        public void LoadExistingValues(IWebConfigurationHandler handler)
        {
            // A different handler type gives null here and the load is skipped without error.
            IIS6ConfigurationHandler iis6Handler = handler as IIS6ConfigurationHandler;
            if (iis6Handler != null)
            {
                this.textBoxVirtualDirectoryName.Text = iis6Handler.Name;
                this.folderBrowserTextBoxPath.SelectedPath = iis6Handler.Path;

                // find out the web site name
                Site[] sites = iis6Handler.GetSites();
                // Takes the first site whose SiteIndex equals WebSiteIndex; an index that no
                // longer matches any site yields null.
                Site associatedSite = Array.Find(sites, (Site currentSite) =>
                    {
                        return currentSite.SiteIndex == iis6Handler.WebSiteIndex;
                    });

                // If no site matches, the web site box stays empty.
                if (associatedSite != null)
                    this.textBoxWebSiteName.Text = associatedSite.SiteName;
            }
        }

        //==========================================================
        public void SaveValues(IWebConfigurationHandler handler)
        {
            IIS6ConfigurationHandler iis6Handler = handler as IIS6ConfigurationHandler;
            if (iis6Handler != null)
            {
                // Only the editable path goes back to the handler; name and site stay as they
                // were.
                iis6Handler.Path = this.folderBrowserTextBoxPath.SelectedPath;
            }
        }

        //==========================================================
        protected override void Dispose(bool disposing)
        {
            // Releases the container only during an explicit Dispose, then defers to the base
            // class.
            if (disposing && (components != null))
                components.Dispose();

            base.Dispose(disposing);
        }

        //==========================================================
        private void InitializeComponent()
        {
            this.labelWebSiteName = new System.Windows.Forms.Label();
            this.textBoxWebSiteName = new System.Windows.Forms.TextBox();
            this.labelWebSiteNameHint = new System.Windows.Forms.Label();
            this.labelName = new System.Windows.Forms.Label();
            this.textBoxVirtualDirectoryName = new System.Windows.Forms.TextBox();
            this.folderBrowserTextBoxPath = new FinalBuilderServer.Configuration.Controls.FolderBrowserTextBox();
            this.labelNameHint = new System.Windows.Forms.Label();
            this.labelPath = new System.Windows.Forms.Label();
            this.labelPathHint = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // labelWebSiteName
            // 
            this.labelWebSiteName.AutoSize = true;
            this.labelWebSiteName.Location = new System.Drawing.Point(3, 0);
            this.labelWebSiteName.Name = "labelWebSiteName";
            this.labelWebSiteName.Size = new System.Drawing.Size(82, 13);
            this.labelWebSiteName.TabIndex = 0;
            this.labelWebSiteName.Text = "Web Site Name";
            // 
            // textBoxWebSiteName
            // 
            this.textBoxWebSiteName.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.textBoxWebSiteName.Location = new System.Drawing.Point(6, 17);
            this.textBoxWebSiteName.Name = "textBoxWebSiteName";
            this.textBoxWebSiteName.ReadOnly = true;
            this.textBoxWebSiteName.Size = new System.Drawing.Size(391, 20);
            this.textBoxWebSiteName.TabIndex = 1;
            // 
            // labelWebSiteNameHint
            // 
            this.labelWebSiteNameHint.AutoSize = true;
            this.labelWebSiteNameHint.ForeColor = System.Drawing.SystemColors.GrayText;
            this.labelWebSiteNameHint.Location = new System.Drawing.Point(3, 40);
            this.labelWebSiteNameHint.Name = "labelWebSiteNameHint";
            this.labelWebSiteNameHint.Size = new System.Drawing.Size(317, 13);
            this.labelWebSiteNameHint.TabIndex = 2;
            this.labelWebSiteNameHint.Text = "The name of the web site that the virtual directory is configured in.";
            // 
            // labelName
            // 
            this.labelName.AutoSize = true;
            this.labelName.Location = new System.Drawing.Point(3, 62);
            this.labelName.Name = "labelName";
            this.labelName.Size = new System.Drawing.Size(112, 13);
            this.labelName.TabIndex = 3;
            this.labelName.Text = "Virtual Directory Name";
            // 
            // textBoxVirtualDirectoryName
            // 
            this.textBoxVirtualDirectoryName.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.textBoxVirtualDirectoryName.Location = new System.Drawing.Point(6, 79);
            this.textBoxVirtualDirectoryName.Name = "textBoxVirtualDirectoryName";
            this.textBoxVirtualDirectoryName.ReadOnly = true;
            this.textBoxVirtualDirectoryName.Size = new System.Drawing.Size(391, 20);
            this.textBoxVirtualDirectoryName.TabIndex = 4;
            // 
            // folderBrowserTextBoxPath
            // 
            this.folderBrowserTextBoxPath.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.folderBrowserTextBoxPath.Description = null;
            this.folderBrowserTextBoxPath.Location = new System.Drawing.Point(6, 138);
            this.folderBrowserTextBoxPath.Name = "folderBrowserTextBoxPath";
            this.folderBrowserTextBoxPath.SelectedPath = "";
            this.folderBrowserTextBoxPath.ShowNewButton = true;
            this.folderBrowserTextBoxPath.Size = new System.Drawing.Size(391, 24);
            this.folderBrowserTextBoxPath.TabIndex = 5;
            // 
            // labelNameHint
            // 
            this.labelNameHint.AutoSize = true;
            this.labelNameHint.ForeColor = System.Drawing.SystemColors.GrayText;
            this.labelNameHint.Location = new System.Drawing.Point(3, 102);
            this.labelNameHint.Name = "labelNameHint";
            this.labelNameHint.Size = new System.Drawing.Size(162, 13);
            this.labelNameHint.TabIndex = 6;
            this.labelNameHint.Text = "The name of the virtual directory.";
            // 
            // labelPath
            // 
            this.labelPath.AutoSize = true;
            this.labelPath.Location = new System.Drawing.Point(3, 124);
            this.labelPath.Name = "labelPath";
            this.labelPath.Size = new System.Drawing.Size(29, 13);
            this.labelPath.TabIndex = 7;
            this.labelPath.Text = "Path";
            // 
            // labelPathHint
            // 
            this.labelPathHint.AutoSize = true;
            this.labelPathHint.ForeColor = System.Drawing.SystemColors.GrayText;
            this.labelPathHint.Location = new System.Drawing.Point(3, 163);
            this.labelPathHint.Name = "labelPathHint";
            this.labelPathHint.Size = new System.Drawing.Size(198, 13);
            this.labelPathHint.TabIndex = 8;
            this.labelPathHint.Text = "The physical path to the virtual directory.";
            // 
            // IIS6VirtualDirectoryEditControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.labelPathHint);
            this.Controls.Add(this.labelPath);
            this.Controls.Add(this.labelNameHint);
            this.Controls.Add(this.folderBrowserTextBoxPath);
            this.Controls.Add(this.textBoxVirtualDirectoryName);
            this.Controls.Add(this.labelName);
            this.Controls.Add(this.labelWebSiteNameHint);
            this.Controls.Add(this.textBoxWebSiteName);
            this.Controls.Add(this.labelWebSiteName);
            this.Name = "IIS6VirtualDirectoryEditControl";
            this.Size = new System.Drawing.Size(400, 300);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
