/*
 * Shows the build server's application log in a paged grid. The file dropdown is filled from the
 * server, and entries are fetched 25 at a time and appended to a list kept in Session. A More link
 * fetches the next slice from the offset held in HiddenFieldCount. Loading the page fresh or
 * picking another file restarts at offset zero. The page also offers a link that flips the
 * server's diagnostic logging option, labelled from the current setting.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using SolviRia.FinalBuilderServer.Logging;
using SolviRia.FinalBuilderServer.ServerAPI;
using SolviRia.FinalBuilderServer.Web.Classes;

namespace SolviRia.FinalBuilderServer.Web
{
    public partial class ApplicationLog : CommonPage
    {
        /// <summary>
        /// Number of entries fetched per request, and also the step by which HiddenFieldCount
        /// advances.
        /// </summary>
        const int pageSize = 25;
        protected void Page_Load(object sender, EventArgs e)
        {
            // Binding only on the first request keeps a postback from refilling the dropdown and
            // losing the user's choice before the change or More handlers read it. The dropdown is
            // bound before the log because BindApplicationLog reads its SelectedValue.
            if (!IsPostBack)
            {
                string[] appLogFileNames = BuildServer.GetApplicationLogFileNames();
                DropDownListLogs.DataSource = appLogFileNames;
                DropDownListLogs.DataBind();
                BindDiagnosticLink();
                BindApplicationLog(0);
            }
        }


        protected override Management.Roles.Permission[] RequiredPermissions
        {
            get { return new[] {Management.Roles.Permission.ViewOrClearApplicationLog}; }
        }

        protected void DropDownListLogs_SelectedIndexChanged(object sender, EventArgs e)
        {
            BindApplicationLog(0);
        }

        /// <summary>
        /// Entries already shown for the current file, kept in Session so each More click can
        /// append to them instead of fetching the earlier slices again.
        /// </summary>
        LogEntry[] VisibleEntries
        {
            get { return Session["AppLog_VisibleEntries"] as LogEntry[];  }
            set { Session["AppLog_VisibleEntries"] = value;  }
        }

        /// <summary>
        /// Fetches pageSize entries from start and shows them together with any earlier ones.
        /// Example: the first load calls with start 0, fetches up to 25 entries and stores 25 in
        /// the hidden field; More then calls with 25, and the grid shows up to 50 rows.
        /// </summary>
        private void BindApplicationLog(int start)
        {
            // Offset zero means a new list, so earlier entries are dropped and More is shown again
            // because a restarted list may have further pages.
            if (start == 0)
            {
                VisibleEntries = null;
                LinkButtonMore.Visible = true;
            }


            String selectedFile = DropDownListLogs.SelectedValue;

           
            LogEntry[] entries = BuildServer.GetApplicationLogEntries(selectedFile, start, pageSize);

            // The next offset always advances by the full page size, whatever count came back.
            HiddenFieldCount.Value = (start + pageSize).ToString();

            // A short slice means the end of the log, so More is hidden; a final slice of exactly
            // 25 leaves it visible until a later slice comes back short.
            if (entries.Length < pageSize)
            {
                LinkButtonMore.Visible = false;
            }

            if (VisibleEntries != null)
            {
                List<LogEntry> tmp = new List<LogEntry>(VisibleEntries);
                tmp.AddRange(entries);
                entries = tmp.ToArray();

            }

            VisibleEntries = entries;
   
            GridViewApplicationLog.DataSource = VisibleEntries;
            GridViewApplicationLog.DataBind();
        }


        private void BindDiagnosticLink()
        {
            // The link is shown only to users with the log permission and only when the server
            // returned global options; in every other case it is hidden.
            if (IsAuthorized(Management.Roles.Permission.ViewOrClearApplicationLog))
            {
                ServerOptions options = BuildServer.GetServerOptions();
                if (options.Global != null)
                {
                    // The label names the action a click will take, which is the opposite of the
                    // current setting.
                    LinkButtonToggleDiagnosticLogging.Text = options.Global.Enable_Diagnostic_Logging
                                                                 ? "Disable Diagnostic Logging"
                                                                 : "Enable Diagnostic Logging";
                    return;
                }
            }
            LinkButtonToggleDiagnosticLogging.Visible = false;
        }

        /// <summary>
        /// Maps an entry's importance to its icon path; any importance not listed gets the
        /// information icon.
        /// </summary>
        protected string GetEntryImage(object dataItem)
        {
            LogEntry entry = (dataItem as LogEntry);
            switch (entry.Importance)
            {
                case LogEntryImportance.Information:
                    return "~/Images/actionInformation.gif";
                case LogEntryImportance.Warning:
                    return "~/Images/Exclamation.gif";
                    
                case LogEntryImportance.Error:
                    return "~/Images/ProjectFailure.gif";
                    
                default:
                    return "~/Images/actionInformation.gif";
            }
        }
        protected void ButtonReturn_Click(object sender, EventArgs e)
        {
            Response.Redirect("~/AdministrationDefault.aspx", true);
        }

        protected void GridViewApplicationLog_RowDataBound(object sender, GridViewRowEventArgs e)
        {
            // Only data rows carry a LogEntry; header and footer rows have no data item and are
            // skipped.
            LogEntry entry = e.Row.DataItem as LogEntry;
            if (entry != null)
            {
                Label lbl = e.Row.FindControl("LabelMessage") as Label;
                if (lbl != null)
                {
                    lbl.Text = ContentFormatters.ConvertToHtml(entry.Message);
                }
            }
            
        }

        protected void LinkButtonToggleDiagnosticLogging_Click(object sender, EventArgs e)
        {
            // Reads fresh options, flips the flag and writes back only the global section, then
            // relabels the link from the server's options.
            ServerOptions options = BuildServer.GetServerOptions();
                if (options.Global != null)
                {
                    options.Global.Enable_Diagnostic_Logging = !options.Global.Enable_Diagnostic_Logging;
                    BuildServer.UpdateServerOptions(AuthenticationToken, null, null, null, options.Global);

                    
                }
            BindDiagnosticLink();
        }

        protected void LinkButtonMore_Click(object sender, EventArgs e)
        {
            // Offset of the next slice, as stored by the previous BindApplicationLog call.
            int start = Convert.ToInt32(HiddenFieldCount.Value);
            BindApplicationLog(start);
        }
    }
}
