namespace FinalBuilderServer.Configuration.Web.Handlers
{
    partial class IIS6WizardPageSelectConfiguration
    {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose( bool disposing )
        {
            if ( disposing && ( components != null ) )
            {
                components.Dispose();
            }
            base.Dispose( disposing );
        }

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager( typeof( IIS6WizardPageSelectConfiguration ) );
            this.radioButtonCreateWebSite = new System.Windows.Forms.RadioButton();
            this.radioButtonCreateVirtualDirectory = new System.Windows.Forms.RadioButton();
            this.labelCreateNewSite = new System.Windows.Forms.Label();
            this.labelCreateNewVirtualDirectory = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // radioButtonCreateWebSite
            // 
            this.radioButtonCreateWebSite.AutoSize = true;
            this.radioButtonCreateWebSite.Checked = true;
            this.radioButtonCreateWebSite.Location = new System.Drawing.Point( 4, 3 );
            this.radioButtonCreateWebSite.Name = "radioButtonCreateWebSite";
            this.radioButtonCreateWebSite.Size = new System.Drawing.Size( 126, 17 );
            this.radioButtonCreateWebSite.TabIndex = 0;
            this.radioButtonCreateWebSite.TabStop = true;
            this.radioButtonCreateWebSite.Text = "Create new Web Site";
            this.radioButtonCreateWebSite.UseVisualStyleBackColor = true;
            // 
            // radioButtonCreateVirtualDirectory
            // 
            this.radioButtonCreateVirtualDirectory.AutoSize = true;
            this.radioButtonCreateVirtualDirectory.Location = new System.Drawing.Point( 3, 72 );
            this.radioButtonCreateVirtualDirectory.Name = "radioButtonCreateVirtualDirectory";
            this.radioButtonCreateVirtualDirectory.Size = new System.Drawing.Size( 156, 17 );
            this.radioButtonCreateVirtualDirectory.TabIndex = 1;
            this.radioButtonCreateVirtualDirectory.Text = "Create new Virtual Directory";
            this.radioButtonCreateVirtualDirectory.UseVisualStyleBackColor = true;
            // 
            // labelCreateNewSite
            // 
            this.labelCreateNewSite.Anchor = ( ( System.Windows.Forms.AnchorStyles ) ( ( ( System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left )
                        | System.Windows.Forms.AnchorStyles.Right ) ) );
            this.labelCreateNewSite.ForeColor = System.Drawing.SystemColors.GrayText;
            this.labelCreateNewSite.Location = new System.Drawing.Point( 22, 23 );
            this.labelCreateNewSite.Name = "labelCreateNewSite";
            this.labelCreateNewSite.Size = new System.Drawing.Size( 378, 43 );
            this.labelCreateNewSite.TabIndex = 4;
            this.labelCreateNewSite.Text = "A site is a container for applications and virtual directories. If you choose to" +
                " create a new web site, FinalBuilder Server will be configured to use the defaul" +
                "t Virtual Directory of the new site.\r\n";
            // 
            // labelCreateNewVirtualDirectory
            // 
            this.labelCreateNewVirtualDirectory.Anchor = ( ( System.Windows.Forms.AnchorStyles ) ( ( ( System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left )
                        | System.Windows.Forms.AnchorStyles.Right ) ) );
            this.labelCreateNewVirtualDirectory.ForeColor = System.Drawing.SystemColors.GrayText;
            this.labelCreateNewVirtualDirectory.Location = new System.Drawing.Point( 22, 92 );
            this.labelCreateNewVirtualDirectory.Name = "labelCreateNewVirtualDirectory";
            this.labelCreateNewVirtualDirectory.Size = new System.Drawing.Size( 378, 65 );
            this.labelCreateNewVirtualDirectory.TabIndex = 6;
            this.labelCreateNewVirtualDirectory.Text = resources.GetString( "labelCreateNewVirtualDirectory.Text" );
            // 
            // IIS6WizardPageSelectConfiguration
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF( 6F, 13F );
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add( this.labelCreateNewVirtualDirectory );
            this.Controls.Add( this.labelCreateNewSite );
            this.Controls.Add( this.radioButtonCreateVirtualDirectory );
            this.Controls.Add( this.radioButtonCreateWebSite );
            this.Name = "IIS6WizardPageSelectConfiguration";
            this.Size = new System.Drawing.Size( 400, 257 );
            this.ResumeLayout( false );
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.RadioButton radioButtonCreateWebSite;
        private System.Windows.Forms.RadioButton radioButtonCreateVirtualDirectory;
        private System.Windows.Forms.Label labelCreateNewSite;
        private System.Windows.Forms.Label labelCreateNewVirtualDirectory;

    }
}
