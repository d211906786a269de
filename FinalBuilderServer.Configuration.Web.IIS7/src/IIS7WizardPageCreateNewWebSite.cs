/*
 * Wizard page that collects the name, port and physical folder for a new IIS site and hands them
 * on through WizardData. It shows only when the ConfigurationType stored earlier is NewWebSite,
 * and its values are later read by IIS7WizardPageWriter.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Windows.Forms;

using FinalBuilderServer.Configuration;
using FinalBuilderServer.Configuration.Wizard;
using Microsoft.Web.Administration;

namespace FinalBuilderServer.Configuration.Web.Handlers
{
    [WizardPage(1, typeof(IIS7ConfigurationHandler))]
    public partial class IIS7WizardPageCreateNewWebSite : UserControl, IWizardPage
    {

        public IIS7WizardPageCreateNewWebSite()
        {
            InitializeComponent();

            // Defaults: name "FBServer7" and an Inetpub\FBServer7 folder on the system drive.
            this.textBoxName.Text = "FBServer7";
            this.folderBrowserTextBoxPath.SelectedPath = System.IO.Path.Combine(Utilities.GetSystemDrive(), @"Inetpub\FBServer7");


        }

      
    

        #region IWizardPage Members

        public void Initialise(WizardDialog dialog)
        {
        }

        public string PageName
        {
            get { return "Create new Web Site"; }
        }

        public string PageDescription
        {
            get { return "Create a new web site to host the FinalBuilder Server web site."; }
        }

        public void OnPageShow(WizardData data)
        {
        }

        public void OnPageHide(WizardData data)
        {
            data.SetValue("Name", this.textBoxName.Text);
            // NumericUpDown.Value is a decimal held between 1 and 65535 by the control, so it is
            // stored as decimal and the writer casts it to int.
            data.SetValue("Port", this.numericUpDownPort.Value);
            data.SetValue("Path", folderBrowserTextBoxPath.SelectedPath);
        }

        #endregion

        #region IWizardPage Members


        /// <summary>
        /// ConfigurationType is set by the selection page's OnPageHide, so that page must be left
        /// before this check runs.
        /// </summary>
        public bool ShouldSkip(WizardData data)
        {
            // only show this for new web sites
            return data.GetValue<IISConfigurationType>("ConfigurationType") != IISConfigurationType.NewWebSite;

        }

        public void ValidateValues(List<string> validationErrors)
        {

            // Only emptiness is checked; the port needs no check because the control limits it.
            if (String.IsNullOrEmpty(this.textBoxName.Text))
                validationErrors.Add("A name to give the new web site must be provided.");

            if (String.IsNullOrEmpty(folderBrowserTextBoxPath.SelectedPath))
                validationErrors.Add("The physical path to the web site must be provided");


        }

        #endregion

    }
}
