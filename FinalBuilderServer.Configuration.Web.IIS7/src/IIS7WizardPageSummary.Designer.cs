namespace FinalBuilderServer.Configuration.Web.Handlers
{
    partial class IIS7WizardPageSummary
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
            this.labelSummary = new System.Windows.Forms.Label();
            this.labelInstruction = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // labelSummary
            // 
            this.labelSummary.Dock = System.Windows.Forms.DockStyle.Top;
            this.labelSummary.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.labelSummary.Location = new System.Drawing.Point(0, 0);
            this.labelSummary.Name = "labelSummary";
            this.labelSummary.Padding = new System.Windows.Forms.Padding(10);
            this.labelSummary.Size = new System.Drawing.Size(450, 166);
            this.labelSummary.TabIndex = 0;
            this.labelSummary.Text = "Summary";
            this.labelSummary.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // labelInstruction
            // 
            this.labelInstruction.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.labelInstruction.Location = new System.Drawing.Point(0, 183);
            this.labelInstruction.Name = "labelInstruction";
            this.labelInstruction.Padding = new System.Windows.Forms.Padding(10);
            this.labelInstruction.Size = new System.Drawing.Size(450, 71);
            this.labelInstruction.TabIndex = 1;
            this.labelInstruction.Text = "Click \'Finish\' to create the new web site...";
            this.labelInstruction.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // IIS7WizardPageSummary
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.labelInstruction);
            this.Controls.Add(this.labelSummary);
            this.Name = "IIS6WizardPageSummary";
            this.Size = new System.Drawing.Size(450, 254);
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.Label labelSummary;
        private System.Windows.Forms.Label labelInstruction;
    }
}
