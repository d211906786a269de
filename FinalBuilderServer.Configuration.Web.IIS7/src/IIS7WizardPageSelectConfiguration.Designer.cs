namespace FinalBuilderServer.Configuration.Web.Handlers
{
    partial class IIS7WizardPageSelectConfiguration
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(IIS7WizardPageSelectConfiguration));
            this.radioButtonCreateWebSite = new System.Windows.Forms.RadioButton();
            this.radioButtonCreateNewApplication = new System.Windows.Forms.RadioButton();
            this.radioButtonCreateNewVirtualDirectory = new System.Windows.Forms.RadioButton();
            this.labelCreateNewSite = new System.Windows.Forms.Label();
            this.labelCreateNewApplication = new System.Windows.Forms.Label();
            this.labelCreateNewVirtualDirectory = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // radioButtonCreateWebSite
            // 
            this.radioButtonCreateWebSite.AutoSize = true;
            this.radioButtonCreateWebSite.Checked = true;
            this.radioButtonCreateWebSite.Location = new System.Drawing.Point(4, 4);
            this.radioButtonCreateWebSite.Name = "radioButtonCreateWebSite";
            this.radioButtonCreateWebSite.Size = new System.Drawing.Size(126, 17);
            this.radioButtonCreateWebSite.TabIndex = 0;
            this.radioButtonCreateWebSite.TabStop = true;
            this.radioButtonCreateWebSite.Text = "Create new Web Site";
            this.radioButtonCreateWebSite.UseVisualStyleBackColor = true;
            // 
            // radioButtonCreateNewApplication
            // 
            this.radioButtonCreateNewApplication.AutoSize = true;
            this.radioButtonCreateNewApplication.Location = new System.Drawing.Point(4, 79);
            this.radioButtonCreateNewApplication.Name = "radioButtonCreateNewApplication";
            this.radioButtonCreateNewApplication.Size = new System.Drawing.Size(134, 17);
            this.radioButtonCreateNewApplication.TabIndex = 1;
            this.radioButtonCreateNewApplication.Text = "Create new Application";
            this.radioButtonCreateNewApplication.UseVisualStyleBackColor = true;
            // 
            // radioButtonCreateNewVirtualDirectory
            // 
            this.radioButtonCreateNewVirtualDirectory.AutoSize = true;
            this.radioButtonCreateNewVirtualDirectory.Enabled = false;
            this.radioButtonCreateNewVirtualDirectory.Location = new System.Drawing.Point(4, 168);
            this.radioButtonCreateNewVirtualDirectory.Name = "radioButtonCreateNewVirtualDirectory";
            this.radioButtonCreateNewVirtualDirectory.Size = new System.Drawing.Size(156, 17);
            this.radioButtonCreateNewVirtualDirectory.TabIndex = 2;
            this.radioButtonCreateNewVirtualDirectory.Text = "Create new Virtual Directory";
            this.radioButtonCreateNewVirtualDirectory.UseVisualStyleBackColor = true;
            this.radioButtonCreateNewVirtualDirectory.Visible = false;
            // 
            // labelCreateNewSite
            // 
            this.labelCreateNewSite.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.labelCreateNewSite.ForeColor = System.Drawing.SystemColors.GrayText;
            this.labelCreateNewSite.Location = new System.Drawing.Point(22, 24);
            this.labelCreateNewSite.Name = "labelCreateNewSite";
            this.labelCreateNewSite.Size = new System.Drawing.Size(378, 43);
            this.labelCreateNewSite.TabIndex = 3;
            this.labelCreateNewSite.Text = resources.GetString("labelCreateNewSite.Text");
            // 
            // labelCreateNewApplication
            // 
            this.labelCreateNewApplication.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.labelCreateNewApplication.ForeColor = System.Drawing.SystemColors.GrayText;
            this.labelCreateNewApplication.Location = new System.Drawing.Point(22, 99);
            this.labelCreateNewApplication.Name = "labelCreateNewApplication";
            this.labelCreateNewApplication.Size = new System.Drawing.Size(378, 56);
            this.labelCreateNewApplication.TabIndex = 4;
            this.labelCreateNewApplication.Text = resources.GetString("labelCreateNewApplication.Text");
            // 
            // labelCreateNewVirtualDirectory
            // 
            this.labelCreateNewVirtualDirectory.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.labelCreateNewVirtualDirectory.ForeColor = System.Drawing.SystemColors.GrayText;
            this.labelCreateNewVirtualDirectory.Location = new System.Drawing.Point(22, 188);
            this.labelCreateNewVirtualDirectory.Name = "labelCreateNewVirtualDirectory";
            this.labelCreateNewVirtualDirectory.Size = new System.Drawing.Size(378, 65);
            this.labelCreateNewVirtualDirectory.TabIndex = 5;
            this.labelCreateNewVirtualDirectory.Text = resources.GetString("labelCreateNewVirtualDirectory.Text");
            this.labelCreateNewVirtualDirectory.Visible = false;
            // 
            // IIS7WizardPageSelectConfiguration
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.labelCreateNewVirtualDirectory);
            this.Controls.Add(this.labelCreateNewApplication);
            this.Controls.Add(this.labelCreateNewSite);
            this.Controls.Add(this.radioButtonCreateNewVirtualDirectory);
            this.Controls.Add(this.radioButtonCreateNewApplication);
            this.Controls.Add(this.radioButtonCreateWebSite);
            this.Name = "IIS7WizardPageSelectConfiguration";
            this.Size = new System.Drawing.Size(400, 257);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.RadioButton radioButtonCreateWebSite;
        private System.Windows.Forms.RadioButton radioButtonCreateNewApplication;
        private System.Windows.Forms.RadioButton radioButtonCreateNewVirtualDirectory;
        private System.Windows.Forms.Label labelCreateNewSite;
        private System.Windows.Forms.Label labelCreateNewApplication;
        private System.Windows.Forms.Label labelCreateNewVirtualDirectory;
    }
}
