/*
 * HTTP handler that writes an RSS 2.0 XML feed of recent build results. ProcessRequest opens a
 * remoting proxy to the server manager, builds the document in CreateRSSFeed and saves it to the
 * response stream. The feed covers one project when the Project query value names a known project;
 * otherwise it covers every listed project the caller may view. Each project contributes items
 * from its recent build history, with the first entry shown as in progress while the project runs.
 * Item descriptions are HTML tables inside CDATA, with links relative to the handler's folder URL.
 */
namespace SolviRia.FinalBuilderServer.Web {
	using System;
	using System.Collections.Generic;
	using System.Text;
	using System.Web;
	using System.Xml;
	using SolviRia.FinalBuilderServer.Remoting;
	using SolviRia.FinalBuilderServer.ServerAPI;
	using SolviRia.FinalBuilderServer.Build;
	using SolviRia.FinalBuilderServer.Mail.Notifications;


	// http://validator.w3.org/feed/docs/rss2.html
	// http://www.rssboard.org/media-rss

	public class Rss : IHttpHandler {
		/// <summary>
		/// A new proxy is created per request; nothing is kept between requests.
		/// </summary>
		public void ProcessRequest(HttpContext context) {
			IFBServerManager ServerManager = RemotingHelper.CreateProxy<IFBServerManager>();

			context.Response.ContentType = "text/xml";

			XmlDocument Xml = CreateRSSFeed(context, ServerManager, context.Request.QueryString["Project"]);
			Xml.Save(context.Response.OutputStream);
		}

		/// <summary>
		/// Returning false makes ASP.NET use a fresh handler instance for each request.
		/// </summary>
		public bool IsReusable {
			get { return false; }
		}

		public XmlDocument CreateRSSFeed(HttpContext context, IFBServerManager ServerManager, string ProjectName) {
			XmlDocument Xml = new XmlDocument();
			Xml.AppendChild(Xml.CreateXmlDeclaration("1.0", null, null));

			XmlNode RSS = Xml.CreateElement("rss");
			XmlAttribute RSSAttributeVersion = Xml.CreateAttribute("version");
			RSSAttributeVersion.InnerText = "2.0";
			RSS.Attributes.Append(RSSAttributeVersion);

			XmlNode Channel = Xml.CreateElement("channel");
			Channel.AppendChild(CreateNode(Xml, "link", context.Request.Url.AbsoluteUri.Remove(context.Request.Url.AbsoluteUri.LastIndexOf('/') + 1)));
			Channel.AppendChild(CreateNode(Xml, "description", "FinalBuilder Server project status syndication"));
			Channel.AppendChild(CreateNode(Xml, "language", "en-us"));
			Channel.AppendChild(CreateNode(Xml, "generator", "FinalBuilder Server"));
			Channel.AppendChild(CreateNode(Xml, "webMaster", ServerManager.GetServerOptions().Mail.Sender));

			// The project list uses the "All" filter and the token from the query string, so what
			// it contains depends on that token.
			ProjectCollection projects = ServerManager.GetProjectCollection(GetAuthenticationToken(context), ProjectFilterManager.Filters["All"]);

			// An empty or unknown project name falls through to the all-projects feed rather than
			// returning an empty channel.
			if (!String.IsNullOrEmpty(ProjectName) && projects.Contains(HttpUtility.UrlDecode(ProjectName))) {
				Channel.AppendChild(CreateNode(Xml, "title", String.Format("FinalBuilder Server - {0}", HttpUtility.UrlDecode(ProjectName))));

				ProjectDef project = ServerManager.GetProject(GetAuthenticationToken(context), HttpUtility.UrlDecode(ProjectName));
				// Up to 5 history entries per project become items.
				foreach (XmlNode node in CreateItemNodes(context, Xml, ServerManager, project, 5)) {
					Channel.AppendChild(node);
				}
			} else {
				Channel.AppendChild(CreateNode(Xml, "title", "FinalBuilder Server - All Projects"));

				foreach (ProjectDef project in projects) {
					// In the all-projects feed, a project appears only if it is publicly viewable
					// or the request is authenticated.
					if (project.PublicCanView || context.User.Identity.IsAuthenticated) {
						foreach (XmlNode node in CreateItemNodes(context, Xml, ServerManager, project, 5)) {
							Channel.AppendChild(node);
						}
					}
				}
			}

			RSS.AppendChild(Channel);
			Xml.AppendChild(RSS);
			return Xml;
		}

		private XmlNode CreateNode(XmlDocument XmlDoc, string Name, string Value) {
			XmlNode Node = XmlDoc.CreateElement(Name);
			Node.InnerText = Value;
			return Node;
		}

		private XmlNode[] CreateItemNodes(HttpContext Context, XmlDocument XmlDoc, IFBServerManager ServerManager, ProjectDef Project, int MaxHistory) {
			List<XmlNode> ItemNodes = new List<XmlNode>(MaxHistory);

			int i = 0;

			// The loop below walks whatever count comes back and treats entry 0 as the build in
			// progress when the project is running.
			Build.Log_Manager.Subset<BuildHistoryDef> BuildHistory = ServerManager.GetBuildHistory(Project.Name, true, 1, MaxHistory);

			// With no history, a project yields no items even if it is running now.
			if (BuildHistory.Count == 0) {
				return ItemNodes.ToArray();
			}

			// A running project turns entry 0 into a running item and starts the loop at 1; with 5
			// entries that gives 1 running item and 4 finished ones.
			if (Project.IsRunning) {
				// get the current running history entry
				ItemNodes.Add(CreateRunningItemNode(Context, XmlDoc, ServerManager, Project, BuildHistory.Items[i]));
				i++;
			}

			for (; i < BuildHistory.Count; i++) {
				ItemNodes.Add(CreateItemNode(Context, XmlDoc, ServerManager, Project, BuildHistory.Items[i]));
			}
			
			return ItemNodes.ToArray();
		}

		private XmlNode CreateRunningItemNode(HttpContext context, XmlDocument XmlDoc, 
				IFBServerManager ServerManager, ProjectDef Project, 
				BuildHistoryDef BuildHistory) {

			// Unlike finished items, a running item may lack a pubDate, and its description shows
			// project state rather than a finished result.
			XmlNode Item = XmlDoc.CreateElement("item");

			Item.AppendChild(CreateNode(XmlDoc, "title", Project.Name));
			Item.AppendChild(CreateNode(XmlDoc, "category", Project.Name));

			XmlNode pubDate = CreatePublishedDate(XmlDoc, Project);
			if (pubDate != null) {
				Item.AppendChild(pubDate);
			}

			// The running flag adds an "R" suffix, so readers see the in-progress item and the
			// same build's finished item as different entries.
			Item.AppendChild(CreateUniqueID(XmlDoc, Project, BuildHistory, true));
			Item.AppendChild(CreateProjectDescription(XmlDoc, context, ServerManager, Project));

			return Item;
		}

		private XmlNode CreateItemNode(HttpContext Context, XmlDocument XmlDoc, IFBServerManager ServerManager,
			ProjectDef Project, BuildHistoryDef BuildHistory) {

			XmlNode Item = XmlDoc.CreateElement("item");

			Item.AppendChild(CreateNode(XmlDoc, "title", Project.Name));
			Item.AppendChild(CreateNode(XmlDoc, "category", Project.Name));
			// Finished builds always have a date, so pubDate is never omitted here.
			Item.AppendChild(CreatePublishedDate(XmlDoc, BuildHistory));
			Item.AppendChild(CreateUniqueID(XmlDoc, Project, BuildHistory, false));
			Item.AppendChild(CreateBuildDescription(XmlDoc, Context, ServerManager, Project, BuildHistory));

			return Item;
		}

		private XmlNode CreateProjectDescription(XmlDocument XmlDoc, HttpContext context, IFBServerManager ServerManager, ProjectDef Project) {
			StringBuilder Sb = new StringBuilder();
			Sb.Append("<table>");
			Sb.Append("<tr><td style='width: 120px; font-weight: Bold;'>Result:</td><td><span style='color: Orange; font-weight: Bold;'>Running</span></td></tr>");
			// The start row is added only when a start time is known.
			if (Project.CurrentBuildStartTime != null) {
				Sb.Append(FormatStartDate(Project.CurrentBuildStartTime.Value));
			}
			Sb.Append("<tr><td colspan='2' style='height: 12px;'></td></tr>");
			Sb.Append(FormatProjectLinks(context, Project));
			Sb.Append("</table>");

			XmlNode Description = XmlDoc.CreateElement("description");
			XmlCDataSection DescriptionContent = XmlDoc.CreateCDataSection(Sb.ToString());
			Description.AppendChild(DescriptionContent);
			return Description;
		}

		private XmlNode CreateBuildDescription(XmlDocument XmlDoc, HttpContext Context, IFBServerManager ServerManager,
			ProjectDef Project, BuildHistoryDef BuildHistory) {

			StringBuilder Sb = new StringBuilder();
			Sb.Append("<table>");
			Sb.Append(FormatResult(BuildHistory.RunStatus));
			Sb.Append(FormatStartDate(BuildHistory.RunStart));
			// A terminated build shows its start time as the finish time, matching the pubDate
			// chosen for it.
			Sb.Append(FormatEndDate(BuildHistory.BuildTerminated ? BuildHistory.RunStart : BuildHistory.RunFinish));
			Sb.Append(FormatFailureReason(BuildHistory));
			Sb.Append("<tr><td colspan='2' style='height: 12px;'></td></tr>");
			Sb.Append(FormatProjectLinks(Context, Project, BuildHistory));
			Sb.Append("</table>");

			XmlNode Description = XmlDoc.CreateElement("description");
			XmlCDataSection DescriptionContent = XmlDoc.CreateCDataSection(Sb.ToString());
			Description.AppendChild(DescriptionContent);
			return Description;
		}

		private XmlNode CreatePublishedDate(XmlDocument XmlDoc, ProjectDef Project) {
			XmlNode PublishedDate = XmlDoc.CreateElement("pubDate");
			// A running project uses its current start time; otherwise the last finish time is
			// used. With no stats or no start time, the pubDate is omitted.
			if (Project.IsRunning) {
				if (Project.CurrentBuildStartTime == null) {
					return null;
				}
				PublishedDate.InnerText = FormatRSSDate(Project.CurrentBuildStartTime.Value);
			} else {
				if (Project.Stats == null || Project.Stats.LastRunFinish == null) {
					return null;
				}
				PublishedDate.InnerText = FormatRSSDate(Project.Stats.LastRunFinish.Value);
			}
			return PublishedDate;
		}

		private XmlNode CreatePublishedDate(XmlDocument XmlDoc, BuildHistoryDef BuildHistory) {
			XmlNode PublishedDate = XmlDoc.CreateElement("pubDate");

			// Same choice as the description's end row: terminated builds are dated by RunStart,
			// others by RunFinish.
			if (BuildHistory.BuildTerminated) {
				PublishedDate.InnerText = FormatRSSDate(BuildHistory.RunStart);
			} else {
				PublishedDate.InnerText = FormatRSSDate(BuildHistory.RunFinish);
			}

			return PublishedDate;
		}

		private XmlNode CreateUniqueID(XmlDocument XmlDoc, ProjectDef Project, BuildHistoryDef BuildHistory, bool running) {
			XmlNode GuidNode = XmlDoc.CreateElement("guid");
			XmlAttribute isPermaLink = XmlDoc.CreateAttribute("isPermaLink");
			// isPermaLink="false" marks the guid as an opaque identifier rather than a URL.
			isPermaLink.Value = "false";
			GuidNode.Attributes.Append(isPermaLink);
			// The guid is ProjectID followed directly by BuildID; project 12 with build 345 gives
			// "12345", or "12345R" while running.
			GuidNode.InnerText = String.Format("{0}{1}{2}", Project.ProjectID, BuildHistory.BuildID, running ? "R" : "");
			return GuidNode;
		}

		private string FormatProjectLinks(HttpContext context, ProjectDef Project) {
			// A project with no recorded run result gets no links row.
			if (Project.LastRunResult == null) {
				return String.Empty;
			}

			string HostBase = context.Request.Url.AbsoluteUri.Remove(context.Request.Url.AbsoluteUri.LastIndexOf('/') + 1);
			StringBuilder Sb = new StringBuilder();
			Sb.Append("<tr><td style='font-weight: Bold;'>Links:</td><td>");
			// The running item links to the log with BuildID=Latest because it has no finished
			// build to point at.
			Sb.AppendFormat("<img style='vertical-align: middle;' src='{0}images/view.gif' />&nbsp;<a href='{0}BuildLog.aspx?ProjectName={1}&BuildID=Latest&Tab=Log' target='_blank'>Build Log</a>&nbsp;", HostBase, HttpUtility.UrlEncode(Project.Name));
			Sb.AppendFormat("<img style='vertical-align: middle;' src='{0}images/ProjectBuildHistory.gif' />&nbsp;<a href='{0}ProjectHistory.aspx?ProjectName={1}' target='_blank'>Build History</a>&nbsp;", HostBase, HttpUtility.UrlEncode(Project.Name));
			Sb.Append("</td></tr>");
			return Sb.ToString();
		}

		private string FormatProjectLinks(HttpContext Context, ProjectDef Project, BuildHistoryDef BuildHistory) {
			string HostBase = Context.Request.Url.AbsoluteUri.Remove(Context.Request.Url.AbsoluteUri.LastIndexOf('/') + 1);
			StringBuilder Sb = new StringBuilder();
			Sb.Append("<tr><td style='font-weight: Bold;'>Links:</td><td>");
			// Finished items link to their own BuildID's log.
			Sb.AppendFormat("<img style='vertical-align: middle;' src='{0}images/view.gif' />&nbsp;<a href='{0}BuildLog.aspx?ProjectName={1}&BuildID={2}&Tab=Log' target='_blank'>Build Log</a>&nbsp;", HostBase, HttpUtility.UrlEncode(Project.Name), BuildHistory.BuildID);
			Sb.AppendFormat("<img style='vertical-align: middle;' src='{0}images/ProjectBuildHistory.gif' />&nbsp;<a href='{0}ProjectHistory.aspx?ProjectName={1}' target='_blank'>Build History</a>&nbsp;", HostBase, HttpUtility.UrlEncode(Project.Name));
			Sb.Append("</td></tr>");
			return Sb.ToString();
		}

		private string FormatFailureReason(BuildHistoryDef BuildHistory) {
			// RunStatus true means success, so no failure row is added.
			if (BuildHistory.RunStatus) {
				return String.Empty;
			}

			string Format;
			// Checks run in order: termination wins, then an empty reason reads "Build Stopped",
			// else the stored reason is parsed and converted to HTML.
			if (BuildHistory.BuildTerminated) {
				Format = "<tr><td style='font-weight: Bold;' nowrap>Failure Reason:</td><td>Build Terminated</td></tr>";
			} else if (String.IsNullOrEmpty(BuildHistory.FailedReason)) {
				Format = "<tr><td style='font-weight: Bold;' nowrap>Failure Reason:</td><td>Build Stopped</td></tr>";
			} else {
				Format = String.Format("<tr><td style='font-weight: Bold;vertical-align: top;' nowrap>Failure Reason:</td><td><div style='padding: 5px; border-color: #AABBAA; border-width: 1px; border-style: solid; background-color: #F6F6F6;'>{0}</div></td></tr>", NotificationVariable.ConvertToHtml(NotificationVariable.ParseMessageGroups(BuildHistory.FailedReason)));
			}
			return Format;
		}

		private string FormatResult(bool Result) {
			// True renders a green "Success", false a red "Failure".
			return String.Format("<tr><td style='width: 120px; font-weight: Bold;'>Result:</td><td><span style='color: {0}; font-weight: Bold;'>{1}</span></td></tr>", Result ? "Green" : "Red", Result ? "Success" : "Failure");
		}

		private string FormatStartDate(DateTime Date) {
			// The date uses the server's current culture format, unlike the invariant pubDate
			// format.
			return String.Format("<tr><td style='width: 120px; font-weight: Bold;'>Started:</td><td>{0}</td></tr>", Date);
		}

		private string FormatEndDate(DateTime Date) {
			return String.Format("<tr><td style='width: 120px; font-weight: Bold;'>Finished:</td><td>{0}</td></tr>", Date);
		}

		private string FormatRSSDate(DateTime Date) {
			// pubDate is converted to universal time and formatted with the invariant culture as
			// day name, two-digit day, month abbreviation, four-digit year and HH:mm:ss, followed
			// by "UT".
			return (Date.ToUniversalTime().ToString("ddd\\, dd MMM yyyy HH\\:mm\\:ss", System.Globalization.CultureInfo.InvariantCulture) + " UT");
		}

		private string GetAuthenticationToken(HttpContext context) {
			// The Token query value is used as the authentication token; without it, an empty
			// token is sent to the server.
			if (!String.IsNullOrEmpty(context.Request.QueryString["Token"])) {
				return HttpUtility.UrlDecode(context.Request.QueryString["Token"]);
			} else {
				return String.Empty;
			}
		}
	}
}
