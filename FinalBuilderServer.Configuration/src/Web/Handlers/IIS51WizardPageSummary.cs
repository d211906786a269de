/*
 * The final IIS 5.1 wizard page, which only displays a summary of the values the create page
 * stored in WizardData. OnPageShow builds the summary text each time the page appears, so it
 * reflects the latest choices. It collects nothing, so OnPageHide and ValidateValues are empty and
 * the Finish step is left to the wizard.
 */
namespace FinalBuilderServer.Configuration.Web.Handlers
{
    using System;
    using System.ComponentModel;
    using System.Windows.Forms;
	using System.Collections.Generic;
	using FinalBuilderServer.Configuration.Wizard;

	/// <summary>
	/// Order 1 places this page after the create page, which fills the "Name", "Site" and "Path"
	/// values read here.
	/// </summary>
	[WizardPage(1, typeof(IIS51ConfigurationHandler))]
	public class IIS51WizardPageSummary : UserControl, Wizard.IWizardPage
	{
        #region Class Data
		private IContainer components = null;

        private Label labelSummary;
		private Label labelInstruction;
        #endregion
        
        //==========================================================
		public IIS51WizardPageSummary()
			: base()
		{
			this.InitializeComponent();
		}

        #region Implementation of Wizard.IWizardPage
        //==========================================================
		public void Initialise(Wizard.WizardDialog dialog)
		{
		}

        //==========================================================
		public string PageName
		{
			get
			{
				return "Configuration Summary";
			}
		}

        //==========================================================
		public string PageDescription
		{
			get
			{
				// An empty description, unlike the create page.
				return String.Empty;
			}
		}

        //==========================================================
        public bool ShouldSkip(WizardData data)
        {
            return false;
        }
        #endregion

        #region Implementation of IWizardPageForward
        //==========================================================
        public void OnPageShow(WizardData data)
        {
            // Placeholders: {0} is the name, {1} the site's SiteName, {2} the path, and {3} a
            // newline used twice to leave a blank line; e.g. Name "FBServer7", site "Default Web
            // Site" and path "C:\Inetpub\FBServer7" give a sentence naming both, a blank line,
            // then "The virtual directory will point to 'C:\Inetpub\FBServer7'."
            this.labelSummary.Text = String.Format(
                "A new virtual directory named '{0}' will be created under the web site " +
                "'{1}' to host FinalBuilder Server.{3}{3}" +
                "The virtual directory will point to '{2}'.",
                data.GetValue<string>("Name"),
                data.GetValue<Site>("Site").SiteName,
                data.GetValue<string>("Path"), Environment.NewLine);
        }

        //==========================================================
        public void OnPageHide(WizardData data)
        {
        }

        //==========================================================
        public void ValidateValues(List<string> validationErrors)
        {
        }
        #endregion
        
        //==========================================================
		protected override void Dispose(bool disposing)
		{
			// Standard dispose pattern: the container is released only when disposing explicitly.
			if (disposing && (components != null))
				components.Dispose();

			base.Dispose(disposing);
		}

        //==========================================================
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
            this.labelInstruction.Text = "Click \'Finish\' to create the new virtual directory...";
            this.labelInstruction.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // IIS51WizardPageSummary
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.labelInstruction);
            this.Controls.Add(this.labelSummary);
            this.Name = "IIS51WizardPageSummary";
            this.Size = new System.Drawing.Size(450, 254);
            this.ResumeLayout(false);
        }
    }
}
