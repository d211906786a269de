/*
 * A wizard page that describes what the IIS7 setup will create. Each time the page is shown,
 * OnPageShow reads the configuration type from WizardData and builds a summary for a new web site,
 * application or virtual directory from the stored name, port, site, application and path. The
 * page collects no input: ShouldSkip always returns false, and Initialise, OnPageHide and
 * ValidateValues do nothing, so it never adds validation errors.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Windows.Forms;
using System.Resources;
using FinalBuilderServer.Configuration.Wizard;

namespace FinalBuilderServer.Configuration.Web.Handlers
{
    [WizardPage(4, typeof(IIS7ConfigurationHandler))]
    public partial class IIS7WizardPageSummary : UserControl, IWizardPage
    {
        public IIS7WizardPageSummary()
        {
            InitializeComponent();
        }

        #region IWizardPage Members

        public void Initialise(WizardDialog dialog)
        {

        }

        public string PageName
        {
            get { return "Configuration Summary"; }
        }

        public string PageDescription
        {
            get { return string.Empty; }
        }

        public bool ShouldSkip(WizardData data)
        {
            return false;
        }

        public void OnPageShow(WizardData data)
        {
            IISConfigurationType type = data.GetValue<IISConfigurationType>("ConfigurationType");

            // A configuration type with no matching case leaves labelSummary showing its earlier
            // text, which starts as "Summary".
            switch(type)
            {
                case IISConfigurationType.NewWebSite:
                    {
                        // Index 3 is Environment.NewLine and is used twice, which puts a blank
                        // line between the two sentences. With name "FBS", port 8080m and path
                        // "C:\Web", the text reads "...named 'FBS' ... on port 8080.", then an
                        // empty line, then "The web site files will be located at 'C:\Web'." The
                        // port is read as a decimal.
                        labelSummary.Text = string.Format(
                            "A new web site named '{0}' will be created to host the FinalBuilder Server web site on port {1}.{3}{3}The web site files will be located at '{2}'.",
                            data.GetValue<string>("Name"),
                            data.GetValue<decimal>("Port"),
                            data.GetValue<string>("Path"),
                            Environment.NewLine);
                        break;
                    }
                case IISConfigurationType.NewApplication:
                    {
                        // The site name comes from the Site object stored under "Site", not from a
                        // string value.
                        labelSummary.Text = string.Format(
                            "A new application named '{0}' will be created under the web site '{1}'.{3}{3}The application files will be located in '{2}'.",
                            data.GetValue<string>("Name"),
                            data.GetValue<Site>("Site").SiteName,
                            data.GetValue<string>("Path"),
                            Environment.NewLine);
                        break;
                    }
                case IISConfigurationType.NewVirtualDirectory:
                    {
                        // Here the newline is index 4, because this text takes four values before
                        // it: name, application, site name and path.
                        labelSummary.Text = string.Format(
                            "A new virtual directory named '{0}' in the application '{1}' will be created under the web site '{2}' to host FinalBuilder Server.{4}{4}The virtual directory will point to '{3}'.", 
                            data.GetValue<string>("Name"),
                            data.GetValue<string>("Application"),
                            data.GetValue<Site>("Site").SiteName,
                            data.GetValue<string>("Path"),
                            Environment.NewLine);
                        break;
                    }
            }
        }        

        public void OnPageHide(WizardData data)
        {
            
        }

        public void ValidateValues(List<string> validationErrors)
        {
            
        }

        #endregion
    }
}
