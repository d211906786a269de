namespace FinalBuilderServer.Configuration.Web.Handlers
{
    partial class IIS7VirtualDirectoryEditControl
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
            this.textBoxWebSiteName = new System.Windows.Forms.TextBox();
            this.labelWebSiteNameHint = new System.Windows.Forms.Label();
            this.labelApplicationName = new System.Windows.Forms.Label();
            this.textBoxApplicationName = new System.Windows.Forms.TextBox();
            this.labelApplicationNameHint = new System.Windows.Forms.Label();
            this.labelVirtualDirectoryName = new System.Windows.Forms.Label();
            this.label1 = new System.Windows.Forms.Label();
            this.textBoxVirtualDirectoryName = new System.Windows.Forms.TextBox();
            this.labelPath = new System.Windows.Forms.Label();
            this.folderBrowserTextBoxPath = new global::FinalBuilderServer.Configuration.Controls.FolderBrowserTextBox();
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
            this.labelWebSiteNameHint.Size = new System.Drawing.Size(273, 13);
            this.labelWebSiteNameHint.TabIndex = 2;
            this.labelWebSiteNameHint.Text = "The name of the web site which has the virtual directory.";
            // 
            // labelApplicationName
            // 
            this.labelApplicationName.AutoSize = true;
            this.labelApplicationName.Location = new System.Drawing.Point(3, 62);
            this.labelApplicationName.Name = "labelApplicationName";
            this.labelApplicationName.Size = new System.Drawing.Size(90, 13);
            this.labelApplicationName.TabIndex = 3;
            this.labelApplicationName.Text = "Application Name";
            // 
            // textBoxApplicationName
            // 
            this.textBoxApplicationName.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.textBoxApplicationName.Location = new System.Drawing.Point(6, 78);
            this.textBoxApplicationName.Name = "textBoxApplicationName";
            this.textBoxApplicationName.ReadOnly = true;
            this.textBoxApplicationName.Size = new System.Drawing.Size(391, 20);
            this.textBoxApplicationName.TabIndex = 4;
            // 
            // labelApplicationNameHint
            // 
            this.labelApplicationNameHint.AutoSize = true;
            this.labelApplicationNameHint.ForeColor = System.Drawing.SystemColors.GrayText;
            this.labelApplicationNameHint.Location = new System.Drawing.Point(3, 101);
            this.labelApplicationNameHint.Name = "labelApplicationNameHint";
            this.labelApplicationNameHint.Size = new System.Drawing.Size(274, 13);
            this.labelApplicationNameHint.TabIndex = 5;
            this.labelApplicationNameHint.Text = "The name of the application the virtual directory exists in.";
            // 
            // labelVirtualDirectoryName
            // 
            this.labelVirtualDirectoryName.AutoSize = true;
            this.labelVirtualDirectoryName.Location = new System.Drawing.Point(3, 127);
            this.labelVirtualDirectoryName.Name = "labelVirtualDirectoryName";
            this.labelVirtualDirectoryName.Size = new System.Drawing.Size(112, 13);
            this.labelVirtualDirectoryName.TabIndex = 6;
            this.labelVirtualDirectoryName.Text = "Virtual Directory Name";
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.ForeColor = System.Drawing.SystemColors.GrayText;
            this.label1.Location = new System.Drawing.Point(3, 166);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(162, 13);
            this.label1.TabIndex = 8;
            this.label1.Text = "The name of the virtual directory.";
            // 
            // textBoxVirtualDirectoryName
            // 
            this.textBoxVirtualDirectoryName.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.textBoxVirtualDirectoryName.Location = new System.Drawing.Point(6, 143);
            this.textBoxVirtualDirectoryName.Name = "textBoxVirtualDirectoryName";
            this.textBoxVirtualDirectoryName.ReadOnly = true;
            this.textBoxVirtualDirectoryName.Size = new System.Drawing.Size(391, 20);
            this.textBoxVirtualDirectoryName.TabIndex = 7;
            // 
            // labelPath
            // 
            this.labelPath.AutoSize = true;
            this.labelPath.Location = new System.Drawing.Point(3, 188);
            this.labelPath.Name = "labelPath";
            this.labelPath.Size = new System.Drawing.Size(29, 13);
            this.labelPath.TabIndex = 9;
            this.labelPath.Text = "Path";
            // 
            // folderBrowserTextBoxPath
            // 
            this.folderBrowserTextBoxPath.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.folderBrowserTextBoxPath.Description = null;
            this.folderBrowserTextBoxPath.Enabled = false;
            this.folderBrowserTextBoxPath.Location = new System.Drawing.Point(6, 205);
            this.folderBrowserTextBoxPath.Name = "folderBrowserTextBoxPath";
            this.folderBrowserTextBoxPath.SelectedPath = "";
            this.folderBrowserTextBoxPath.ShowNewButton = true;
            this.folderBrowserTextBoxPath.Size = new System.Drawing.Size(391, 24);
            this.folderBrowserTextBoxPath.TabIndex = 10;
            // 
            // labelPathHint
            // 
            this.labelPathHint.AutoSize = true;
            this.labelPathHint.ForeColor = System.Drawing.SystemColors.GrayText;
            this.labelPathHint.Location = new System.Drawing.Point(3, 230);
            this.labelPathHint.Name = "labelPathHint";
            this.labelPathHint.Size = new System.Drawing.Size(198, 13);
            this.labelPathHint.TabIndex = 11;
            this.labelPathHint.Text = "The physical path of the virtual directory.";
            // 
            // IIS7VirtualDirectoryEditControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.labelPathHint);
            this.Controls.Add(this.folderBrowserTextBoxPath);
            this.Controls.Add(this.labelPath);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.textBoxVirtualDirectoryName);
            this.Controls.Add(this.labelVirtualDirectoryName);
            this.Controls.Add(this.labelApplicationNameHint);
            this.Controls.Add(this.textBoxApplicationName);
            this.Controls.Add(this.labelApplicationName);
            this.Controls.Add(this.labelWebSiteNameHint);
            this.Controls.Add(this.textBoxWebSiteName);
            this.Controls.Add(this.labelWebSiteName);
            this.Name = "IIS7VirtualDirectoryEditControl";
            this.Size = new System.Drawing.Size(400, 300);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.Label labelWebSiteName;
        private System.Windows.Forms.TextBox textBoxWebSiteName;
        private System.Windows.Forms.Label labelWebSiteNameHint;
        private System.Windows.Forms.Label labelApplicationName;
        private System.Windows.Forms.TextBox textBoxApplicationName;
        private System.Windows.Forms.Label labelApplicationNameHint;
        private System.Windows.Forms.Label labelVirtualDirectoryName;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.TextBox textBoxVirtualDirectoryName;
        private System.Windows.Forms.Label labelPath;
        private FinalBuilderServer.Configuration.Controls.FolderBrowserTextBox folderBrowserTextBoxPath;
        private System.Windows.Forms.Label labelPathHint;
    }
}
