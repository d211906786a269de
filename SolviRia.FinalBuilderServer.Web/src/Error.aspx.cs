/*
 * Shows the last unhandled exception, read from application state under "LastException", and lets
 * the user email or download a bug report of it. On the first request the exception is removed
 * from application state and turned into report text that is kept in ViewState. That text is then
 * available to the email and save handlers on later postbacks. If no exception is stored, the page
 * redirects to Default.aspx.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using SolviRia.FinalBuilderServer.Remoting;
using SolviRia.FinalBuilderServer.Web.Classes;
using ExceptionReporter = SolviRia.FinalBuilderServer.Web.Classes.ExceptionReporter;

namespace SolviRia.FinalBuilderServer.Web
{
	public partial class Error : Page
	{
        protected void Page_Load(object sender, EventArgs e)
        {
            // This is set on every load because it needs the controls' rendered client IDs;
            // returning false stops the link from posting back.
            LinkButtonShowStackTrace.OnClientClick =
                String.Format("ToggleTrace(\"{0}\", \"{1}\"); return false;", SpanStackTrace.ClientID, LinkButtonShowStackTrace.ClientID);

            if (!Page.IsPostBack)
            {
                if (Application["LastException"] != null)
                {
                    Exception ex = Application["LastException"] as Exception;
                    if (ex != null)
                    {
                        SaveExceptionToViewstate(ex);
                        // The entry is removed after being read, so a refresh or a later request
                        // does not show the same exception again.
                        Application.Remove("LastException");

                        lblError.Text = "Unhandled Exception";
                        // The message is HTML-encoded because it is written into a label as
                        // markup.
                        lblDetails.Text = "Error: " + HttpUtility.HtmlEncode(ex.Message);
                        SpanStackTrace.InnerHtml = GetStackTraces(ex);
                        if (ex.InnerException != null)
                        {
                            lblInnerException.Text = HttpUtility.HtmlEncode(ex.InnerException.Message);
                        }
                        else
                            ParagraphInnerException.Visible = false;
                    }
                    else
                        Response.Redirect("Default.aspx", true);

                }
                else
                {
                    Response.Redirect("Default.aspx", true);
                }
            }

        }

        /// <summary>
        /// Joins each exception's trace with its inner ones, replacing newlines with &lt;br /&gt;
        /// and separating levels with two breaks. An outer trace "a\r\nb" with an inner trace "c"
        /// gives "a&lt;br /&gt;b&lt;br /&gt;&lt;br /&gt;c". The recursion stops at the first
        /// exception whose trace is null or empty.
        /// </summary>
        private string GetStackTraces(Exception ex)
        {
            string trace = String.Empty;

            if ((ex != null) && (!String.IsNullOrEmpty(ex.StackTrace)))
            {
                trace = ex.StackTrace.Replace(Environment.NewLine, "<br />");

                if (ex.InnerException != null)
                    trace += "<br /><br />" + GetStackTraces(ex.InnerException);
            }

            return trace;
        }

        private void SaveExceptionToViewstate(Exception ex)
        {
            ViewState.Add("BugReport", new ExceptionReporter(ex).GetReport());
        }

        private string LoadBugReportFromViewState()
        {
            return ViewState["BugReport"] as string;
        }

		protected void LinkButtonEmail_Click(object sender, EventArgs e)
		{
            string bug = LoadBugReportFromViewState();

            // A null value means no report was saved in ViewState, so the click does nothing.
            if (bug == null)
                return;

            string subject = string.Format("[ Bug Report ] FinalBuilder Server {0}", 7);
            string author = bug;

            IFBServerManager manager = RemotingHelper.CreateProxy<IFBServerManager>();
            // Any failure in the remote send is caught, and the user is asked to save the report
            // instead.
            try
            {
                manager.SendEmail("FinalBuilder Support", "support@vendor.example", subject, author);
            }
            catch
            {
                LabelError.Visible = true;
                LabelError.Text = "Could not send Bug Report, please save the report and email to support@vendor.example";
            }
		}

		protected void LinkButtonSave_Click(object sender, EventArgs e)
		{
            string bug = LoadBugReportFromViewState();

            if (bug == null)
                return;

            string text = bug;
            // Content-Length is taken from the encoded byte count, not the character count.
            byte[] bytes = Encoding.Default.GetBytes(text);

            Response.ClearHeaders();
            Response.ContentType = "text/plain";
            Response.AddHeader("Content-Length", bytes.Length.ToString());
            Response.AddHeader("Content-Disposition", "attachment; filename=BugReport.txt; size=" + bytes.Length.ToString());
            Response.Flush();
            Response.BinaryWrite(bytes);
            Response.Flush();
            // Ending the response keeps the page markup from being appended to the downloaded
            // file.
            Response.End();
		}

		private string FormattedException(Exception ex)
		{
			StringBuilder buffer = new StringBuilder();

            ContentFormatters.FormatException(buffer, ex);            

			return buffer.ToString();
		}
	}
}
