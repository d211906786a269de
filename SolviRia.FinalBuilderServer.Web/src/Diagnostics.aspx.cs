/*
 * Asks the build service over remoting for its diagnostic results and shows them in three
 * repeaters, split by result type: logging, service and the build tool. If the service can't be
 * reached, a single failed Service result takes the place of the whole list so the page still
 * renders. The two protected helpers are called from the repeater templates to turn each result's
 * status into a colour and a label.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using SolviRia.FinalBuilderServer.Remoting;
using SolviRia.FinalBuilderServer.ServerAPI;
using DRAWINGCOLOR = System.Drawing.Color;

namespace SolviRia.FinalBuilderServer.Web
{
	public class Diagnostics : System.Web.UI.Page
	{
		protected Repeater RepeaterBuildService;
		protected Repeater RepeaterLoggingService;
		protected Repeater RepeaterFinalBuilder;

		protected void Page_Load(object sender, EventArgs e)
		{
			if(!IsPostBack)
			{
				// Diagnostics run only on the first load, so postbacks don't query the service
				// again.
				PerformDiagnostics();
			}
		}

		private void PerformDiagnostics()
		{
			List<DiagnosticResult> results;

			try
			{
				IFBServerManager remObject = (IFBServerManager)RemotingHelper.CreateProxy(typeof(IFBServerManager));
				results = remObject.PeformDiagnostics();
			}
			catch
			{
				results = new List<DiagnosticResult>();
				DiagnosticResult result = new DiagnosticResult("Build Service is running", DiagnosticType.Service);
				result.Status = DiagnosticStatus.Failed;
				result.Message.Append("Could not connect to the FinalBuilder Server build service");
				results.Add(result);
			}

			RepeaterLoggingService.DataSource = results.FindAll(result => result.Type == DiagnosticType.Logging);
			RepeaterLoggingService.DataBind();
			RepeaterBuildService.DataSource = results.FindAll(result => result.Type == DiagnosticType.Service);
			RepeaterBuildService.DataBind();
			RepeaterFinalBuilder.DataSource = results.FindAll(result => result.Type == DiagnosticType.FinalBuilder);
			RepeaterFinalBuilder.DataBind();
		}

		protected DRAWINGCOLOR GetForegroundColor(object dataItem)
		{
			DiagnosticResult result = dataItem as DiagnosticResult;
			switch(result.Status)
			{
				case DiagnosticStatus.Passed: return DRAWINGCOLOR.Green;
				case DiagnosticStatus.Failed: return DRAWINGCOLOR.Red;
				case DiagnosticStatus.Skipped: return DRAWINGCOLOR.Orange;
			}
			return DRAWINGCOLOR.Orange;
		}

		protected string GetResultText(object dataItem)
		{
			DiagnosticResult result = dataItem as DiagnosticResult;
			switch(result.Status)
			{
				case DiagnosticStatus.Passed: return "Passed";
				case DiagnosticStatus.Failed: return "Failed";
				case DiagnosticStatus.Skipped: return "Skipped";
			}
			return "Skipped";
		}
	}
}
