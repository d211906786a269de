/*
 * Binds the object in Data to RepeaterResults on each load and supplies helpers that the repeater
 * markup calls per item to produce a status image URL, a formatted duration, a status word and
 * message and stack trace flags. Every helper casts its argument to FBUnitTestResult, so each
 * bound item must be of that type or the cast throws.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using SolviRia.FinalBuilderServer.Web.Classes;
using SolviRia.FinalBuilderServer.ServerAPI;

namespace SolviRia.FinalBuilderServer.Web.UserControls
{
    public partial class ucUnitTestResults : CommonUserControl
    {
        #region Properties

        #region Public Properties

        public object Data
        {
            get;
            set;
        }

        #endregion Public Properties

        #endregion Properties

        #region Page Event Handling

        protected void Page_Load(object sender, EventArgs e)
        {
            // Binding runs on every request, postbacks included, so Data has to be assigned before
            // this control's Load event.
            RepeaterResults.DataSource = Data;
            RepeaterResults.DataBind();
        }

        #endregion Page Event Handling

        #region Methods

        protected string GetResultImage(object dataItem)
        {
            FBUnitTestResult result = (FBUnitTestResult)dataItem;

            string image = string.Empty;
            // An unexecuted test gets an empty string instead of a URL.
            if (result.Executed)
                image = ResolveUrl(result.Result ? "~/images/ProjectSuccess.gif" : "~/images/ProjectFailure.gif");

            return image;
        }


        protected string GetFriendlyDuration(object dataItem)
        {
            FBUnitTestResult result = (FBUnitTestResult)dataItem;
            // Time is read as milliseconds, so 90500 becomes 1 minute 30.5 seconds before
            // formatting.
            TimeSpan duration = TimeSpan.FromMilliseconds(result.Time);
            return ContentFormatters.FormatTimeSpan(duration);
        }


        protected string GetResultText(object dataItem)
        {
            FBUnitTestResult result = (FBUnitTestResult)dataItem;

            if (result.Executed)
                return (result.Result ? "Passed" : "Failed");
            
            return "Not Run";
        }

        protected bool ContainsMessage(object dataItem)
        {
            FBUnitTestResult result = (FBUnitTestResult)dataItem;
            return !String.IsNullOrEmpty(result.Message);
        }


        protected bool ContainsStackTrace(object dataItem)
        {
            FBUnitTestResult result = (FBUnitTestResult)dataItem;
            return !String.IsNullOrEmpty(result.StackTrace);
        }
        #endregion Methods
    }
}
