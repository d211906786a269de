namespace FinalBuilderServer.Configuration.Web.Handlers
{
    partial class IIS6WizardPageCreateWebSite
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
            this.labelName = new System.Windows.Forms.Label();
            this.textBoxName = new System.Windows.Forms.TextBox();
            this.labelNameHint = new System.Windows.Forms.Label();
            this.folderBrowserTextBoxPath = new FinalBuilderServer.Configuration.Controls.FolderBrowserTextBox();
            this.labelPath = new System.Windows.Forms.Label();
            this.labelPathHint = new System.Windows.Forms.Label();
            this.labelPort = new System.Windows.Forms.Label();
            this.numericUpDownPort = new System.Windows.Forms.NumericUpDown();
            this.labelPortHint = new System.Windows.Forms.Label();
            ( ( System.ComponentModel.ISupportInitialize ) ( this.numericUpDownPort ) ).BeginInit();
            this.SuspendLayout();
            // 
            // labelName
            // 
            this.labelName.AutoSize = true;
            this.labelName.Location = new System.Drawing.Point( 4, 4 );
            this.labelName.Name = "labelName";
            this.labelName.Size = new System.Drawing.Size( 35, 13 );
            this.labelName.TabIndex = 0;
            this.labelName.Text = "Name";
            // 
            // textBoxName
            // 
            this.textBoxName.Anchor = ( ( System.Windows.Forms.AnchorStyles ) ( ( ( System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left )
                        | System.Windows.Forms.AnchorStyles.Right ) ) );
            this.textBoxName.Location = new System.Drawing.Point( 7, 21 );
            this.textBoxName.Name = "textBoxName";
            this.textBoxName.Size = new System.Drawing.Size( 440, 20 );
            this.textBoxName.TabIndex = 1;
            // 
            // labelNameHint
            // 
            this.labelNameHint.AutoSize = true;
            this.labelNameHint.ForeColor = System.Drawing.SystemColors.GrayText;
            this.labelNameHint.Location = new System.Drawing.Point( 4, 44 );
            this.labelNameHint.Name = "labelNameHint";
            this.labelNameHint.Size = new System.Drawing.Size( 176, 13 );
            this.labelNameHint.TabIndex = 2;
            this.labelNameHint.Text = "The name to give the new web site.";
            // 
            // folderBrowserTextBoxPath
            // 
            this.folderBrowserTextBoxPath.Anchor = ( ( System.Windows.Forms.AnchorStyles ) ( ( ( System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left )
                        | System.Windows.Forms.AnchorStyles.Right ) ) );
            this.folderBrowserTextBoxPath.Description = null;
            this.folderBrowserTextBoxPath.Location = new System.Drawing.Point( 7, 143 );
            this.folderBrowserTextBoxPath.Name = "folderBrowserTextBoxPath";
            this.folderBrowserTextBoxPath.ShowNewButton = true;
            this.folderBrowserTextBoxPath.Size = new System.Drawing.Size( 440, 24 );
            this.folderBrowserTextBoxPath.TabIndex = 3;
            // 
            // labelPath
            // 
            this.labelPath.AutoSize = true;
            this.labelPath.Location = new System.Drawing.Point( 4, 127 );
            this.labelPath.Name = "labelPath";
            this.labelPath.Size = new System.Drawing.Size( 29, 13 );
            this.labelPath.TabIndex = 4;
            this.labelPath.Text = "Path";
            // 
            // labelPathHint
            // 
            this.labelPathHint.AutoSize = true;
            this.labelPathHint.ForeColor = System.Drawing.SystemColors.GrayText;
            this.labelPathHint.Location = new System.Drawing.Point( 4, 168 );
            this.labelPathHint.Name = "labelPathHint";
            this.labelPathHint.Size = new System.Drawing.Size( 272, 13 );
            this.labelPathHint.TabIndex = 5;
            this.labelPathHint.Text = "The path where the new web site files are to be located.";
            // 
            // labelPort
            // 
            this.labelPort.AutoSize = true;
            this.labelPort.Location = new System.Drawing.Point( 4, 66 );
            this.labelPort.Name = "labelPort";
            this.labelPort.Size = new System.Drawing.Size( 26, 13 );
            this.labelPort.TabIndex = 6;
            this.labelPort.Text = "Port";
            // 
            // numericUpDownPort
            // 
            this.numericUpDownPort.Location = new System.Drawing.Point( 7, 82 );
            this.numericUpDownPort.Maximum = new decimal( new int[] {
            65535,
            0,
            0,
            0} );
            this.numericUpDownPort.Minimum = new decimal( new int[] {
            1,
            0,
            0,
            0} );
            this.numericUpDownPort.Name = "numericUpDownPort";
            this.numericUpDownPort.Size = new System.Drawing.Size( 120, 20 );
            this.numericUpDownPort.TabIndex = 7;
            this.numericUpDownPort.Value = new decimal( new int[] {
            80,
            0,
            0,
            0} );
            // 
            // labelPortHint
            // 
            this.labelPortHint.AutoSize = true;
            this.labelPortHint.ForeColor = System.Drawing.SystemColors.GrayText;
            this.labelPortHint.Location = new System.Drawing.Point( 4, 105 );
            this.labelPortHint.Name = "labelPortHint";
            this.labelPortHint.Size = new System.Drawing.Size( 324, 13 );
            this.labelPortHint.TabIndex = 8;
            this.labelPortHint.Text = "The port that the new web site will use. Must be between 1 - 65535";
            // 
            // IIS6WizardPageCreateWebSite
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF( 6F, 13F );
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add( this.labelPortHint );
            this.Controls.Add( this.numericUpDownPort );
            this.Controls.Add( this.labelPort );
            this.Controls.Add( this.labelPathHint );
            this.Controls.Add( this.labelPath );
            this.Controls.Add( this.folderBrowserTextBoxPath );
            this.Controls.Add( this.labelNameHint );
            this.Controls.Add( this.textBoxName );
            this.Controls.Add( this.labelName );
            this.Name = "IIS6WizardPageCreateWebSite";
            this.Size = new System.Drawing.Size( 450, 254 );
            ( ( System.ComponentModel.ISupportInitialize ) ( this.numericUpDownPort ) ).EndInit();
            this.ResumeLayout( false );
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.Label labelName;
        private System.Windows.Forms.TextBox textBoxName;
        private System.Windows.Forms.Label labelNameHint;
        private FinalBuilderServer.Configuration.Controls.FolderBrowserTextBox folderBrowserTextBoxPath;
        private System.Windows.Forms.Label labelPath;
        private System.Windows.Forms.Label labelPathHint;
        private System.Windows.Forms.Label labelPort;
        private System.Windows.Forms.NumericUpDown numericUpDownPort;
        private System.Windows.Forms.Label labelPortHint;
    }
}
