/*
 * Runs a handler method chosen by the request's "method" parameter. InvokeMethod finds that public
 * method on the handler by reflection and fills each of its parameters from the request value of
 * the same name, passing every argument as a string. A string result is written back as text/html.
 * Any exception becomes an HTML-encoded error message in the response. GetUnitTestResults fetches
 * a unit test run through the remoting proxy and renders it to HTML with RenderView.
 * ProjectInformation is a serializable project snapshot that compares by value.
 */
using System;
using System.Collections.Generic;
using System.Web;
using System.Web.Services;
using System.IO;
using SolviRia.FinalBuilderServer.Remoting;
using SolviRia.FinalBuilderServer.ServerAPI;
using System.Reflection;

namespace SolviRia.FinalBuilderServer.Web.Services
{
	[WebService(Namespace = "http://buildserver.example/FinalBuilderServer/Services")]
	[WebServiceBinding(ConformsTo = WsiProfiles.BasicProfile1_1)]
	public class FinalBuilderServerAjax : IHttpHandler
	{
		public void ProcessRequest(HttpContext context)
		{
			var method = context.Request.Params["method"];
			// A request with no method name, or an empty one, gets an empty response.
			if (!string.IsNullOrEmpty(method))
			{
				try
				{
					InvokeMethod(context, method);
				}
				catch (Exception ex)
				{
					context.Response.ContentType = "text/html";
					// Exceptions thrown inside a method called through reflection arrive wrapped,
					// so the inner message is shown when there is one.
					context.Response.Write(HttpUtility.HtmlEncode(string.Format("An error occured while attempting to execute method '{0}'. {1}", method, (ex.InnerException ?? ex).Message)));
				}
			}
		}

		public bool IsReusable
		{
			get
			{
				return false;
			}
		}

		public string GetUnitTestResults(string projectName, string buildID, string actionID, string resultFilter)
		{
			// The filter arrives as a request string. Only "true" or "false" (in any letter case)
			// parse; any other value throws a FormatException, which ProcessRequest reports.
			bool filter = bool.Parse(resultFilter);
			var manager = RemotingHelper.CreateProxy<IFBServerManager>();
			var run = manager.GetUnitTestRun(projectName, buildID, actionID);
			if (run != null)
			{
				return RenderView("~/UserControls/ucUnitTestResults.ascx", run.FilterResults(filter));
			}
			return string.Empty;
		}

		private void InvokeMethod(HttpContext context, string method)
		{
			var type = this.GetType();
			var info = type.GetMethod(method);
			var arguments = new List<string>();
			// An unknown method name writes nothing and raises no error.
			if (info != null)
			{
				foreach (var param in info.GetParameters())
				{
					var argument = context.Request.Params[param.Name];
					// Every parameter is required. An empty value counts as missing.
					if (string.IsNullOrEmpty(argument))
					{
						throw new ApplicationException(string.Format("Missing parameter '{0}' for method '{1}'.", param.Name, info.Name));
					}
					arguments.Add(argument);
				}
				// A void method, or one that returns anything other than a string, yields null
				// here, so nothing is written.
				var result = info.Invoke(this, arguments.ToArray()) as string;
				if (result != null)
				{
					context.Response.ContentType = "text/html";
					context.Response.Write(result);
				}
			}
		}

		private static string RenderView(string path, object data)
		{
			var page = new System.Web.UI.Page();
			var view = (System.Web.UI.UserControl)page.LoadControl(path);
			if (data != null)
			{
				var viewType = view.GetType();
				// The user control receives its data only through a public property named "Data".
				// A null data object skips this check.
				var dataProperty = viewType.GetProperty("Data");
				if (dataProperty != null)
				{
					dataProperty.SetValue(view, data, null);
				}
				else
				{
					throw new Exception("View file: " + path + " does not have a public " + "Data property");
				}
			}
			page.Controls.Add(view);
			StringWriter writer = new StringWriter();
			// The page holding the control is executed into the StringWriter, so the rendered HTML
			// comes back as a string and is not written to the response.
			HttpContext.Current.Server.Execute(page, writer, false);
			return writer.ToString();
		}
	}

	[Serializable]
	public class ProjectInformation : IEquatable<ProjectInformation>
	{
		public ProjectInformation()
		{
		}

		public ProjectInformation(string name)
		{
			this.Name = name;
		}

		public string Name { get; set; }
		public string Group { get; set; }
		public bool IsQueued { get; set; }
		public bool IsSuspended { get; set; }
		public string LatestBuildStartedBy { get; set; }
		public ProjectStatus Status { get; set; }
		public string LatestStatusMessage { get; set; }
		public string ResponsibleUserName { get; set; }
		public string ResponsibleUserComment { get; set; }
		public Nullable<DateTime> QueuedStartTime { get; set; }

		/// <summary>
		/// LatestBuildStartedBy and QueuedStartTime are not compared, so two snapshots that differ
		/// only in those fields count as equal.
		/// </summary>
		public bool Equals(ProjectInformation other)
		{
			if (other == null)
			{
				return false;
			}
			return String.Equals(this.Name, other.Name)
				&& String.Equals(this.Group, other.Group)
				&& this.IsQueued == other.IsQueued
				&& this.IsSuspended == other.IsSuspended
				&& this.Status == other.Status
				&& String.Equals(this.LatestStatusMessage, other.LatestStatusMessage)
				&& String.Equals(this.ResponsibleUserName, other.ResponsibleUserName)
				&& String.Equals(this.ResponsibleUserComment, other.ResponsibleUserComment);
		}
	}
}
