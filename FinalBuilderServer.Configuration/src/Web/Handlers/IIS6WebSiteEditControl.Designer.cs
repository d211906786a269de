namespace FinalBuilderServer.Configuration.Web.Handlers
{
    partial class IIS6WebSiteEditControl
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
            this.labelWebSiteName = new System.Windows.Forms.Label();
            this.textBoxName = new System.Windows.Forms.TextBox();
            this.labelNameHint = new System.Windows.Forms.Label();
            this.labelPort = new System.Windows.Forms.Label();
            this.numericUpDownPort = new System.Windows.Forms.NumericUpDown();
            this.labelPortHint = new System.Windows.Forms.Label();
            this.labePath = new System.Windows.Forms.Label();
            this.folderBrowserTextBoxPath = new FinalBuilderServer.Configuration.Controls.FolderBrowserTextBox();
            this.labelPathHint = new System.Windows.Forms.Label();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownPort)).BeginInit();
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
            // textBoxName
            // 
            this.textBoxName.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.textBoxName.Location = new System.Drawing.Point(6, 17);
            this.textBoxName.Name = "textBoxName";
            this.textBoxName.ReadOnly = true;
            this.textBoxName.Size = new System.Drawing.Size(391, 20);
            this.textBoxName.TabIndex = 1;
            // 
            // labelNameHint
            // 
            this.labelNameHint.AutoSize = true;
            this.labelNameHint.ForeColor = System.Drawing.SystemColors.GrayText;
            this.labelNameHint.Location = new System.Drawing.Point(3, 40);
            this.labelNameHint.Name = "labelNameHint";
            this.labelNameHint.Size = new System.Drawing.Size(337, 13);
            this.labelNameHint.TabIndex = 2;
            this.labelNameHint.Text = "The name of the web site that FinalBuilder Server is configured to use.";
            // 
            // labelPort
            // 
            this.labelPort.AutoSize = true;
            this.labelPort.Location = new System.Drawing.Point(3, 62);
            this.labelPort.Name = "labelPort";
            this.labelPort.Size = new System.Drawing.Size(26, 13);
            this.labelPort.TabIndex = 3;
            this.labelPort.Text = "Port";
            // 
            // numericUpDownPort
            // 
            this.numericUpDownPort.Location = new System.Drawing.Point(6, 79);
            this.numericUpDownPort.Maximum = new decimal(new int[] {
            65535,
            0,
            0,
            0});
            this.numericUpDownPort.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.numericUpDownPort.Name = "numericUpDownPort";
            this.numericUpDownPort.Size = new System.Drawing.Size(120, 20);
            this.numericUpDownPort.TabIndex = 4;
            this.numericUpDownPort.Value = new decimal(new int[] {
            1,
            0,
            0,
            0});
            // 
            // labelPortHint
            // 
            this.labelPortHint.AutoSize = true;
            this.labelPortHint.ForeColor = System.Drawing.SystemColors.GrayText;
            this.labelPortHint.Location = new System.Drawing.Point(3, 102);
            this.labelPortHint.Name = "labelPortHint";
            this.labelPortHint.Size = new System.Drawing.Size(326, 13);
            this.labelPortHint.TabIndex = 5;
            this.labelPortHint.Text = "The port that the web site is set to use. Must be between 1 - 65535.";
            // 
            // labePath
            // 
            this.labePath.AutoSize = true;
            this.labePath.Location = new System.Drawing.Point(3, 124);
            this.labePath.Name = "labePath";
            this.labePath.Size = new System.Drawing.Size(29, 13);
            this.labePath.TabIndex = 6;
            this.labePath.Text = "Path";
            // 
            // folderBrowserTextBoxPath
            // 
            this.folderBrowserTextBoxPath.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.folderBrowserTextBoxPath.Description = null;
            this.folderBrowserTextBoxPath.Location = new System.Drawing.Point(6, 139);
            this.folderBrowserTextBoxPath.Name = "folderBrowserTextBoxPath";
            this.folderBrowserTextBoxPath.SelectedPath = "";
            this.folderBrowserTextBoxPath.ShowNewButton = true;
            this.folderBrowserTextBoxPath.Size = new System.Drawing.Size(391, 24);
            this.folderBrowserTextBoxPath.TabIndex = 7;
            // 
            // labelPathHint
            // 
            this.labelPathHint.AutoSize = true;
            this.labelPathHint.ForeColor = System.Drawing.SystemColors.GrayText;
            this.labelPathHint.Location = new System.Drawing.Point(3, 164);
            this.labelPathHint.Name = "labelPathHint";
            this.labelPathHint.Size = new System.Drawing.Size(192, 13);
            this.labelPathHint.TabIndex = 8;
            this.labelPathHint.Text = "The physical path to the web sites files.";
            // 
            // IIS6WebSiteEditControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.labelPathHint);
            this.Controls.Add(this.folderBrowserTextBoxPath);
            this.Controls.Add(this.labePath);
            this.Controls.Add(this.labelPortHint);
            this.Controls.Add(this.numericUpDownPort);
            this.Controls.Add(this.labelPort);
            this.Controls.Add(this.labelNameHint);
            this.Controls.Add(this.textBoxName);
            this.Controls.Add(this.labelWebSiteName);
            this.Name = "IIS6WebSiteEditControl";
            this.Size = new System.Drawing.Size(400, 300);
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownPort)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.Label labelWebSiteName;
        private System.Windows.Forms.TextBox textBoxName;
        private System.Windows.Forms.Label labelNameHint;
        private System.Windows.Forms.Label labelPort;
        private System.Windows.Forms.NumericUpDown numericUpDownPort;
        private System.Windows.Forms.Label labelPortHint;
        private System.Windows.Forms.Label labePath;
        private Configuration.Controls.FolderBrowserTextBox folderBrowserTextBoxPath;
        private System.Windows.Forms.Label labelPathHint;
    }
}
