using System;
using System.Windows.Forms;
namespace FinalBuilderServer.Configuration.Wizard
{
    partial class WizardDialog
    {
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.Panel panelPage;
        private System.Windows.Forms.Button buttonCancel;
        private System.Windows.Forms.Button buttonNext;
        private System.Windows.Forms.Button buttonBack;
        private System.Windows.Forms.Panel panelHeading;
        private System.Windows.Forms.Label labelPageDescription;
        private System.Windows.Forms.Label labelPageTitle;
        private System.Windows.Forms.Panel panelControls;
        private FinalBuilderServer.Configuration.Controls.HorizontalRuleControl horizontalRuleControl1;

        /// <summary>
        /// Disposes the designer's component container only when called from Dispose, not from the
        /// finalizer.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

                      /// <summary>
                      /// Designer layout; panelPage is the only container whose contents change, as
                      /// UpdatePage swaps the shown page into it.
                      /// </summary>
                      void InitializeComponent()
        {
                        this.panelPage = new System.Windows.Forms.Panel();
            this.buttonCancel = new System.Windows.Forms.Button();
            this.buttonNext = new System.Windows.Forms.Button();
            this.buttonBack = new System.Windows.Forms.Button();
            this.panelHeading = new System.Windows.Forms.Panel();
            this.labelPageDescription = new System.Windows.Forms.Label();
            this.labelPageTitle = new System.Windows.Forms.Label();
            this.panelControls = new System.Windows.Forms.Panel();
            this.horizontalRuleControl1 = new FinalBuilderServer.Configuration.Controls.HorizontalRuleControl();
            this.panelHeading.SuspendLayout();
            this.panelControls.SuspendLayout();
            this.SuspendLayout();
            // 
            // panelPage
            // 
            this.panelPage.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.panelPage.Location = new System.Drawing.Point(12, 60);
            this.panelPage.Name = "panelPage";
            this.panelPage.Size = new System.Drawing.Size(450, 254);
            this.panelPage.TabIndex = 0;
            // 
            // buttonCancel
            // 
            this.buttonCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.buttonCancel.Location = new System.Drawing.Point(387, 13);
            this.buttonCancel.Name = "buttonCancel";
            this.buttonCancel.Size = new System.Drawing.Size(75, 23);
            this.buttonCancel.TabIndex = 1;
            this.buttonCancel.Text = "Cancel";
            this.buttonCancel.UseVisualStyleBackColor = true;
            this.buttonCancel.Click += new System.EventHandler(this.buttonCancel_Click);
            // 
            // buttonNext
            // 
            this.buttonNext.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.buttonNext.Location = new System.Drawing.Point(306, 13);
            this.buttonNext.Name = "buttonNext";
            this.buttonNext.Size = new System.Drawing.Size(75, 23);
            this.buttonNext.TabIndex = 2;
            this.buttonNext.Text = "&Next >";
            this.buttonNext.UseVisualStyleBackColor = true;
            this.buttonNext.Click += new System.EventHandler(this.buttonNext_Click);
            // 
            // buttonBack
            // 
            this.buttonBack.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.buttonBack.Enabled = false;
            this.buttonBack.Location = new System.Drawing.Point(225, 13);
            this.buttonBack.Name = "buttonBack";
            this.buttonBack.Size = new System.Drawing.Size(75, 23);
            this.buttonBack.TabIndex = 3;
            this.buttonBack.Text = "< &Back";
            this.buttonBack.UseVisualStyleBackColor = true;
            this.buttonBack.Click += new System.EventHandler(this.buttonBack_Click);
            // 
            // panelHeading
            // 
            this.panelHeading.BackColor = System.Drawing.SystemColors.InactiveCaption;
            this.panelHeading.Controls.Add(this.labelPageDescription);
            this.panelHeading.Controls.Add(this.labelPageTitle);
            this.panelHeading.Dock = System.Windows.Forms.DockStyle.Top;
            this.panelHeading.Location = new System.Drawing.Point(0, 0);
            this.panelHeading.Name = "panelHeading";
            this.panelHeading.Size = new System.Drawing.Size(474, 54);
            this.panelHeading.TabIndex = 4;
            // 
            // labelPageDescription
            // 
            this.labelPageDescription.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.labelPageDescription.ForeColor = System.Drawing.SystemColors.ActiveCaptionText;
            this.labelPageDescription.Location = new System.Drawing.Point(0, 18);
            this.labelPageDescription.Name = "labelPageDescription";
            this.labelPageDescription.Padding = new System.Windows.Forms.Padding(0, 4, 0, 0);
            this.labelPageDescription.Size = new System.Drawing.Size(474, 36);
            this.labelPageDescription.TabIndex = 1;
            this.labelPageDescription.Text = "Page Description";
            // 
            // labelPageTitle
            // 
            this.labelPageTitle.Dock = System.Windows.Forms.DockStyle.Top;
            this.labelPageTitle.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.labelPageTitle.ForeColor = System.Drawing.SystemColors.ActiveCaptionText;
            this.labelPageTitle.Location = new System.Drawing.Point(0, 0);
            this.labelPageTitle.Name = "labelPageTitle";
            this.labelPageTitle.Padding = new System.Windows.Forms.Padding(0, 4, 0, 0);
            this.labelPageTitle.Size = new System.Drawing.Size(474, 18);
            this.labelPageTitle.TabIndex = 0;
            this.labelPageTitle.Text = "Page Title";
            // 
            // panelControls
            // 
            this.panelControls.Controls.Add(this.horizontalRuleControl1);
            this.panelControls.Controls.Add(this.buttonCancel);
            this.panelControls.Controls.Add(this.buttonNext);
            this.panelControls.Controls.Add(this.buttonBack);
            this.panelControls.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.panelControls.Location = new System.Drawing.Point(0, 320);
            this.panelControls.Name = "panelControls";
            this.panelControls.Size = new System.Drawing.Size(474, 48);
            this.panelControls.TabIndex = 5;
            // 
            // horizontalRuleControl1
            // 
            this.horizontalRuleControl1.Dock = System.Windows.Forms.DockStyle.Top;
            this.horizontalRuleControl1.FirstColor = System.Drawing.SystemColors.GradientActiveCaption;
            this.horizontalRuleControl1.Location = new System.Drawing.Point(0, 0);
            this.horizontalRuleControl1.Name = "horizontalRuleControl1";
            this.horizontalRuleControl1.SecondColor = System.Drawing.SystemColors.GradientInactiveCaption;
            this.horizontalRuleControl1.Size = new System.Drawing.Size(474, 1);
            this.horizontalRuleControl1.TabIndex = 4;
            this.horizontalRuleControl1.Text = "horizontalRuleControlWizard";
            // 
            // WizardDialog
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.SystemColors.Control;
            this.ClientSize = new System.Drawing.Size(474, 368);
            this.Controls.Add(this.panelControls);
            this.Controls.Add(this.panelHeading);
            this.Controls.Add(this.panelPage);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "WizardDialog";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "WizardDialog";
            this.panelHeading.ResumeLayout(false);
            this.panelControls.ResumeLayout(false);
            this.ResumeLayout(false);
        }
    }
}
