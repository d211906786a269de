namespace FinalBuilderServer.Configuration.Web.Handlers
{
    partial class IIS7WebSiteEditControl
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
            this.numericUpDownPort = new System.Windows.Forms.NumericUpDown();
            this.labelPort = new System.Windows.Forms.Label();
            this.labelPortHint = new System.Windows.Forms.Label();
            this.labelPath = new System.Windows.Forms.Label();
            this.folderBrowserTextBoxPath = new global::FinalBuilderServer.Configuration.Controls.FolderBrowserTextBox();
            this.labelPathHint = new System.Windows.Forms.Label();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownPort)).BeginInit();
            this.SuspendLayout();
            // 
            // labelName
            // 
            this.labelName.AutoSize = true;
            this.labelName.Location = new System.Drawing.Point(3, 0);
            this.labelName.Name = "labelName";
            this.labelName.Size = new System.Drawing.Size(35, 13);
            this.labelName.TabIndex = 0;
            this.labelName.Text = "Name";
            // 
            // textBoxName
            // 
            this.textBoxName.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.textBoxName.Location = new System.Drawing.Point(6, 16);
            this.textBoxName.Name = "textBoxName";
            this.textBoxName.ReadOnly = true;
            this.textBoxName.Size = new System.Drawing.Size(391, 20);
            this.textBoxName.TabIndex = 1;
            // 
            // labelNameHint
            // 
            this.labelNameHint.AutoSize = true;
            this.labelNameHint.ForeColor = System.Drawing.SystemColors.GrayText;
            this.labelNameHint.Location = new System.Drawing.Point(3, 39);
            this.labelNameHint.Name = "labelNameHint";
            this.labelNameHint.Size = new System.Drawing.Size(168, 13);
            this.labelNameHint.TabIndex = 2;
            this.labelNameHint.Text = "The name of the existing web site.";
            // 
            // numericUpDownPort
            // 
            this.numericUpDownPort.Location = new System.Drawing.Point(6, 77);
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
            this.numericUpDownPort.TabIndex = 3;
            this.numericUpDownPort.Value = new decimal(new int[] {
            1,
            0,
            0,
            0});
            // 
            // labelPort
            // 
            this.labelPort.AutoSize = true;
            this.labelPort.Location = new System.Drawing.Point(3, 61);
            this.labelPort.Name = "labelPort";
            this.labelPort.Size = new System.Drawing.Size(26, 13);
            this.labelPort.TabIndex = 4;
            this.labelPort.Text = "Port";
            // 
            // labelPortHint
            // 
            this.labelPortHint.AutoSize = true;
            this.labelPortHint.ForeColor = System.Drawing.SystemColors.GrayText;
            this.labelPortHint.Location = new System.Drawing.Point(3, 100);
            this.labelPortHint.Name = "labelPortHint";
            this.labelPortHint.Size = new System.Drawing.Size(135, 13);
            this.labelPortHint.TabIndex = 5;
            this.labelPortHint.Text = "The port the web site uses.";
            // 
            // labelPath
            // 
            this.labelPath.AutoSize = true;
            this.labelPath.Location = new System.Drawing.Point(3, 122);
            this.labelPath.Name = "labelPath";
            this.labelPath.Size = new System.Drawing.Size(29, 13);
            this.labelPath.TabIndex = 6;
            this.labelPath.Text = "Path";
            // 
            // folderBrowserTextBoxPath
            // 
            this.folderBrowserTextBoxPath.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.folderBrowserTextBoxPath.Description = null;
            this.folderBrowserTextBoxPath.Location = new System.Drawing.Point(6, 136);
            this.folderBrowserTextBoxPath.Name = "folderBrowserTextBoxPath";
            this.folderBrowserTextBoxPath.ShowNewButton = true;
            this.folderBrowserTextBoxPath.Size = new System.Drawing.Size(391, 24);
            this.folderBrowserTextBoxPath.TabIndex = 7;
            // 
            // labelPathHint
            // 
            this.labelPathHint.AutoSize = true;
            this.labelPathHint.ForeColor = System.Drawing.SystemColors.GrayText;
            this.labelPathHint.Location = new System.Drawing.Point(3, 161);
            this.labelPathHint.Name = "labelPathHint";
            this.labelPathHint.Size = new System.Drawing.Size(202, 13);
            this.labelPathHint.TabIndex = 8;
            this.labelPathHint.Text = "The current physical path to the web site.";
            // 
            // IIS7WebSiteEditControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.labelPathHint);
            this.Controls.Add(this.folderBrowserTextBoxPath);
            this.Controls.Add(this.labelPath);
            this.Controls.Add(this.labelPortHint);
            this.Controls.Add(this.labelPort);
            this.Controls.Add(this.numericUpDownPort);
            this.Controls.Add(this.labelNameHint);
            this.Controls.Add(this.textBoxName);
            this.Controls.Add(this.labelName);
            this.Name = "IIS7WebSiteEditControl";
            this.Size = new System.Drawing.Size(400, 300);
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownPort)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.Label labelName;
        private System.Windows.Forms.TextBox textBoxName;
        private System.Windows.Forms.Label labelNameHint;
        private System.Windows.Forms.NumericUpDown numericUpDownPort;
        private System.Windows.Forms.Label labelPort;
        private System.Windows.Forms.Label labelPortHint;
        private System.Windows.Forms.Label labelPath;
        private FinalBuilderServer.Configuration.Controls.FolderBrowserTextBox folderBrowserTextBoxPath;
        private System.Windows.Forms.Label labelPathHint;
    }
}
