namespace FinalBuilderServer.Configuration.Remoting
{
    partial class ManagementControl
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
            this.groupBoxManagementService = new System.Windows.Forms.GroupBox();
            this.textBoxRemoteHostname = new System.Windows.Forms.TextBox();
            this.labelRemoteHostname = new System.Windows.Forms.Label();
            this.radioButtonManagementUseRemote = new System.Windows.Forms.RadioButton();
            this.radioButtonManagementUseLocal = new System.Windows.Forms.RadioButton();
            this.groupBoxManagementService.SuspendLayout();
            this.SuspendLayout();
            // 
            // groupBoxManagementService
            // 
            this.groupBoxManagementService.Controls.Add(this.textBoxRemoteHostname);
            this.groupBoxManagementService.Controls.Add(this.labelRemoteHostname);
            this.groupBoxManagementService.Controls.Add(this.radioButtonManagementUseRemote);
            this.groupBoxManagementService.Controls.Add(this.radioButtonManagementUseLocal);
            this.groupBoxManagementService.Dock = System.Windows.Forms.DockStyle.Fill;
            this.groupBoxManagementService.Location = new System.Drawing.Point(0, 0);
            this.groupBoxManagementService.Name = "groupBoxManagementService";
            this.groupBoxManagementService.Size = new System.Drawing.Size(415, 118);
            this.groupBoxManagementService.TabIndex = 1;
            this.groupBoxManagementService.TabStop = false;
            this.groupBoxManagementService.Text = "Management Server";
            // 
            // textBoxRemoteHostname
            // 
            this.textBoxRemoteHostname.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right));
            this.textBoxRemoteHostname.Location = new System.Drawing.Point(27, 90);
            this.textBoxRemoteHostname.Name = "textBoxRemoteHostname";
            this.textBoxRemoteHostname.Size = new System.Drawing.Size(382, 20);
            this.textBoxRemoteHostname.TabIndex = 3;
            // 
            // labelRemoteHostname
            // 
            this.labelRemoteHostname.AutoSize = true;
            this.labelRemoteHostname.Location = new System.Drawing.Point(24, 73);
            this.labelRemoteHostname.Name = "labelRemoteHostname";
            this.labelRemoteHostname.Size = new System.Drawing.Size(55, 13);
            this.labelRemoteHostname.TabIndex = 2;
            this.labelRemoteHostname.Text = "Hostname";
            // 
            // radioButtonManagementUseRemote
            // 
            this.radioButtonManagementUseRemote.AutoSize = true;
            this.radioButtonManagementUseRemote.Location = new System.Drawing.Point(7, 43);
            this.radioButtonManagementUseRemote.Name = "radioButtonManagementUseRemote";
            this.radioButtonManagementUseRemote.Size = new System.Drawing.Size(190, 17);
            this.radioButtonManagementUseRemote.TabIndex = 1;
            this.radioButtonManagementUseRemote.Text = "Use a remote Management Server.";
            this.radioButtonManagementUseRemote.UseVisualStyleBackColor = true;
            this.radioButtonManagementUseRemote.CheckedChanged += new System.EventHandler(this.RadioButton_CheckedChanged);
            // 
            // radioButtonManagementUseLocal
            // 
            this.radioButtonManagementUseLocal.AutoSize = true;
            this.radioButtonManagementUseLocal.Checked = true;
            this.radioButtonManagementUseLocal.Location = new System.Drawing.Point(7, 20);
            this.radioButtonManagementUseLocal.Name = "radioButtonManagementUseLocal";
            this.radioButtonManagementUseLocal.Size = new System.Drawing.Size(282, 17);
            this.radioButtonManagementUseLocal.TabIndex = 0;
            this.radioButtonManagementUseLocal.TabStop = true;
            this.radioButtonManagementUseLocal.Text = "Use the Management Server installed on this machine.";
            this.radioButtonManagementUseLocal.UseVisualStyleBackColor = true;
            this.radioButtonManagementUseLocal.CheckedChanged += new System.EventHandler(this.RadioButton_CheckedChanged);
            // 
            // ManagementControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.groupBoxManagementService);
            this.Name = "ManagementControl";
            this.Size = new System.Drawing.Size(415, 118);
            this.groupBoxManagementService.ResumeLayout(false);
            this.groupBoxManagementService.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.GroupBox groupBoxManagementService;
        private System.Windows.Forms.TextBox textBoxRemoteHostname;
        private System.Windows.Forms.Label labelRemoteHostname;
        private System.Windows.Forms.RadioButton radioButtonManagementUseRemote;
        private System.Windows.Forms.RadioButton radioButtonManagementUseLocal;

    }
}
