namespace FinalBuilderServer.Notification.Forms.Options
{
    internal partial class FrameNotifications
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.groupBoxVisual = new System.Windows.Forms.GroupBox();
            this.numericUpDownTimeout = new System.Windows.Forms.NumericUpDown();
            this.labelTimeout = new System.Windows.Forms.Label();
            this.checkBoxShowSuccessNotification = new System.Windows.Forms.CheckBox();
            this.groupBoxAudio = new System.Windows.Forms.GroupBox();
            this.buttonTestFailure = new System.Windows.Forms.Button();
            this.buttonTestSuccesful = new System.Windows.Forms.Button();
            this.labelBuildFailure = new System.Windows.Forms.Label();
            this.comboBoxBuildFailure = new System.Windows.Forms.ComboBox();
            this.labelBuildSuccessful = new System.Windows.Forms.Label();
            this.comboBoxBuildSuccessful = new System.Windows.Forms.ComboBox();
            this.groupBoxExternalExtensions = new System.Windows.Forms.GroupBox();
            this.checkedListBoxExtensions = new System.Windows.Forms.CheckedListBox();
            this.checkBoxShowFailureNotification = new System.Windows.Forms.CheckBox();
            this.labelSeconds = new System.Windows.Forms.Label();
            this.groupBoxVisual.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownTimeout)).BeginInit();
            this.groupBoxAudio.SuspendLayout();
            this.groupBoxExternalExtensions.SuspendLayout();
            this.SuspendLayout();
            // 
            // groupBoxVisual
            // 
            this.groupBoxVisual.Controls.Add(this.labelSeconds);
            this.groupBoxVisual.Controls.Add(this.checkBoxShowFailureNotification);
            this.groupBoxVisual.Controls.Add(this.numericUpDownTimeout);
            this.groupBoxVisual.Controls.Add(this.labelTimeout);
            this.groupBoxVisual.Controls.Add(this.checkBoxShowSuccessNotification);
            this.groupBoxVisual.Location = new System.Drawing.Point(0, 0);
            this.groupBoxVisual.Name = "groupBoxVisual";
            this.groupBoxVisual.Size = new System.Drawing.Size(396, 97);
            this.groupBoxVisual.TabIndex = 0;
            this.groupBoxVisual.TabStop = false;
            this.groupBoxVisual.Text = "Visual";
            // 
            // numericUpDownTimeout
            // 
            this.numericUpDownTimeout.Enabled = false;
            this.numericUpDownTimeout.Location = new System.Drawing.Point(77, 71);
            this.numericUpDownTimeout.Maximum = new decimal(new int[] {
            3600,
            0,
            0,
            0});
            this.numericUpDownTimeout.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.numericUpDownTimeout.Name = "numericUpDownTimeout";
            this.numericUpDownTimeout.Size = new System.Drawing.Size(68, 20);
            this.numericUpDownTimeout.TabIndex = 2;
            this.numericUpDownTimeout.Value = new decimal(new int[] {
            10,
            0,
            0,
            0});
            // 
            // labelTimeout
            // 
            this.labelTimeout.AutoSize = true;
            this.labelTimeout.Location = new System.Drawing.Point(15, 78);
            this.labelTimeout.Name = "labelTimeout";
            this.labelTimeout.Size = new System.Drawing.Size(56, 13);
            this.labelTimeout.TabIndex = 1;
            this.labelTimeout.Text = "Display for";
            // 
            // checkBoxShowSuccessNotification
            // 
            this.checkBoxShowSuccessNotification.AutoSize = true;
            this.checkBoxShowSuccessNotification.Location = new System.Drawing.Point(18, 19);
            this.checkBoxShowSuccessNotification.Name = "checkBoxShowSuccessNotification";
            this.checkBoxShowSuccessNotification.Size = new System.Drawing.Size(187, 17);
            this.checkBoxShowSuccessNotification.TabIndex = 0;
            this.checkBoxShowSuccessNotification.Text = "Show Success Popup Notification";
            this.checkBoxShowSuccessNotification.UseVisualStyleBackColor = true;
            this.checkBoxShowSuccessNotification.CheckedChanged += new System.EventHandler(this.checkBoxShowNotification_CheckedChanged);
            // 
            // groupBoxAudio
            // 
            this.groupBoxAudio.Controls.Add(this.buttonTestFailure);
            this.groupBoxAudio.Controls.Add(this.buttonTestSuccesful);
            this.groupBoxAudio.Controls.Add(this.labelBuildFailure);
            this.groupBoxAudio.Controls.Add(this.comboBoxBuildFailure);
            this.groupBoxAudio.Controls.Add(this.labelBuildSuccessful);
            this.groupBoxAudio.Controls.Add(this.comboBoxBuildSuccessful);
            this.groupBoxAudio.Location = new System.Drawing.Point(0, 103);
            this.groupBoxAudio.Name = "groupBoxAudio";
            this.groupBoxAudio.Size = new System.Drawing.Size(396, 102);
            this.groupBoxAudio.TabIndex = 1;
            this.groupBoxAudio.TabStop = false;
            this.groupBoxAudio.Text = "Audio";
            // 
            // buttonTestFailure
            // 
            this.buttonTestFailure.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Center;
            this.buttonTestFailure.Image = global::FinalBuilderServer.Notification.Properties.Resources.PreviewAudio;
            this.buttonTestFailure.Location = new System.Drawing.Point(367, 71);
            this.buttonTestFailure.Name = "buttonTestFailure";
            this.buttonTestFailure.Size = new System.Drawing.Size(23, 23);
            this.buttonTestFailure.TabIndex = 5;
            this.buttonTestFailure.UseVisualStyleBackColor = true;
            this.buttonTestFailure.Click += new System.EventHandler(this.buttonFailurePreview_Click);
            // 
            // buttonTestSuccesful
            // 
            this.buttonTestSuccesful.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Center;
            this.buttonTestSuccesful.Image = global::FinalBuilderServer.Notification.Properties.Resources.PreviewAudio;
            this.buttonTestSuccesful.Location = new System.Drawing.Point(367, 31);
            this.buttonTestSuccesful.Name = "buttonTestSuccesful";
            this.buttonTestSuccesful.Size = new System.Drawing.Size(23, 23);
            this.buttonTestSuccesful.TabIndex = 4;
            this.buttonTestSuccesful.UseVisualStyleBackColor = true;
            this.buttonTestSuccesful.Click += new System.EventHandler(this.buttonSuccessfulPreview_Click);
            // 
            // labelBuildFailure
            // 
            this.labelBuildFailure.AutoSize = true;
            this.labelBuildFailure.Location = new System.Drawing.Point(15, 56);
            this.labelBuildFailure.Name = "labelBuildFailure";
            this.labelBuildFailure.Size = new System.Drawing.Size(64, 13);
            this.labelBuildFailure.TabIndex = 3;
            this.labelBuildFailure.Text = "Build Failure";
            // 
            // comboBoxBuildFailure
            // 
            this.comboBoxBuildFailure.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxBuildFailure.FormattingEnabled = true;
            this.comboBoxBuildFailure.Location = new System.Drawing.Point(18, 72);
            this.comboBoxBuildFailure.Name = "comboBoxBuildFailure";
            this.comboBoxBuildFailure.Size = new System.Drawing.Size(343, 21);
            this.comboBoxBuildFailure.TabIndex = 2;
            // 
            // labelBuildSuccessful
            // 
            this.labelBuildSuccessful.AutoSize = true;
            this.labelBuildSuccessful.Location = new System.Drawing.Point(15, 16);
            this.labelBuildSuccessful.Name = "labelBuildSuccessful";
            this.labelBuildSuccessful.Size = new System.Drawing.Size(85, 13);
            this.labelBuildSuccessful.TabIndex = 1;
            this.labelBuildSuccessful.Text = "Build Successful";
            // 
            // comboBoxBuildSuccessful
            // 
            this.comboBoxBuildSuccessful.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxBuildSuccessful.FormattingEnabled = true;
            this.comboBoxBuildSuccessful.Location = new System.Drawing.Point(18, 32);
            this.comboBoxBuildSuccessful.Name = "comboBoxBuildSuccessful";
            this.comboBoxBuildSuccessful.Size = new System.Drawing.Size(343, 21);
            this.comboBoxBuildSuccessful.TabIndex = 0;
            // 
            // groupBoxExternalExtensions
            // 
            this.groupBoxExternalExtensions.Controls.Add(this.checkedListBoxExtensions);
            this.groupBoxExternalExtensions.Location = new System.Drawing.Point(0, 212);
            this.groupBoxExternalExtensions.Name = "groupBoxExternalExtensions";
            this.groupBoxExternalExtensions.Size = new System.Drawing.Size(396, 119);
            this.groupBoxExternalExtensions.TabIndex = 2;
            this.groupBoxExternalExtensions.TabStop = false;
            this.groupBoxExternalExtensions.Text = "External Notifications";
            // 
            // checkedListBoxExtensions
            // 
            this.checkedListBoxExtensions.FormattingEnabled = true;
            this.checkedListBoxExtensions.Location = new System.Drawing.Point(18, 19);
            this.checkedListBoxExtensions.Name = "checkedListBoxExtensions";
            this.checkedListBoxExtensions.Size = new System.Drawing.Size(372, 94);
            this.checkedListBoxExtensions.TabIndex = 0;
            // 
            // checkBoxShowFailureNotification
            // 
            this.checkBoxShowFailureNotification.AutoSize = true;
            this.checkBoxShowFailureNotification.Location = new System.Drawing.Point(18, 42);
            this.checkBoxShowFailureNotification.Name = "checkBoxShowFailureNotification";
            this.checkBoxShowFailureNotification.Size = new System.Drawing.Size(177, 17);
            this.checkBoxShowFailureNotification.TabIndex = 4;
            this.checkBoxShowFailureNotification.Text = "Show Failure Popup Notification";
            this.checkBoxShowFailureNotification.UseVisualStyleBackColor = true;
            this.checkBoxShowFailureNotification.CheckedChanged += new System.EventHandler(this.checkBoxShowNotification_CheckedChanged);
            // 
            // labelSeconds
            // 
            this.labelSeconds.AutoSize = true;
            this.labelSeconds.Location = new System.Drawing.Point(151, 78);
            this.labelSeconds.Name = "labelSeconds";
            this.labelSeconds.Size = new System.Drawing.Size(47, 13);
            this.labelSeconds.TabIndex = 5;
            this.labelSeconds.Text = "seconds";
            // 
            // FrameNotifications
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.SystemColors.Control;
            this.Controls.Add(this.groupBoxExternalExtensions);
            this.Controls.Add(this.groupBoxAudio);
            this.Controls.Add(this.groupBoxVisual);
            this.Name = "FrameNotifications";
            this.Size = new System.Drawing.Size(396, 331);
            this.groupBoxVisual.ResumeLayout(false);
            this.groupBoxVisual.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownTimeout)).EndInit();
            this.groupBoxAudio.ResumeLayout(false);
            this.groupBoxAudio.PerformLayout();
            this.groupBoxExternalExtensions.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        private System.Windows.Forms.GroupBox groupBoxVisual;
        private System.Windows.Forms.NumericUpDown numericUpDownTimeout;
        private System.Windows.Forms.Label labelTimeout;
        private System.Windows.Forms.CheckBox checkBoxShowSuccessNotification;
        private System.Windows.Forms.GroupBox groupBoxAudio;
        private System.Windows.Forms.Label labelBuildFailure;
        private System.Windows.Forms.ComboBox comboBoxBuildFailure;
        private System.Windows.Forms.Label labelBuildSuccessful;
        private System.Windows.Forms.ComboBox comboBoxBuildSuccessful;
        private System.Windows.Forms.GroupBox groupBoxExternalExtensions;
        private System.Windows.Forms.CheckedListBox checkedListBoxExtensions;
        private System.Windows.Forms.Button buttonTestSuccesful;
        private System.Windows.Forms.Button buttonTestFailure;
        private System.Windows.Forms.CheckBox checkBoxShowFailureNotification;
        private System.Windows.Forms.Label labelSeconds;
    }
}
