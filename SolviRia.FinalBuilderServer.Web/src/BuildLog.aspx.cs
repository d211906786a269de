using System;
using System.IO;
using System.Web.UI;
using System.Web.UI.WebControls;
using SolviRia.FinalBuilderServer.Build;
using SolviRia.FinalBuilderServer.Management;
using SolviRia.FinalBuilderServer.ServerAPI;
using SolviRia.FinalBuilderServer.Web.Classes;
using SolviRia.FinalBuilderServer.Web.Classes.BuildLog;
using System.Web;
using SolviRia.FinalBuilderServer.Remoting;

namespace SolviRia.FinalBuilderServer.Web
{
    /// <summary>
    /// Displays either the dynamic or static log
    /// </summary>
    public partial class BuildLog : ProjectPage
    {
        /// <summary>
        /// Handles the load of the page
        /// </summary>
        /// <param name="sender">Object that sent this event</param>
        /// <param name="e">Arguments that were supplied</param>
        protected void Page_Load(object sender, EventArgs e)
        {
            // Get the server options
            ServerOptions options = BuildServer.GetServerOptions();
            
            // Check if we want to hide the log from unauthenticated users
            bool hideFromUnauthenticated = options.Project.HideLogFromAnonymousUsers;
            
            // If no build is selected, return a redirect to the main page
            if (string.IsNullOrEmpty(BuildID)) Response.Redirect("~/Default.aspx", true);

            // Check if we are not authenticated and we hide log from unauthenticated
            if (!User.Identity.IsAuthenticated)
            {
                if (hideFromUnauthenticated) Response.Redirect("~/Default.aspx", true);
            }

            // Update the hyperlink for the download
            HyperlinkDownload.NavigateUrl = string.Format("~/DownloadLog.aspx?ProjectName={0}&BuildId={1}", HttpUtility.UrlEncode(ProjectName), HttpUtility.UrlEncode(BuildID));

            // Initialize the control parameters
            DynamicLogControl.ProjectName = ProjectName;
            DynamicLogControl.BuildId = BuildID;
            BuildOverviewControl.ProjectName = ProjectName;
            BuildOverviewControl.BuildID = BuildID;

            // Create the links to other controls
            ToolBarButtonFull.NavigateUrl = string.Format("~/BuildLog.aspx?ProjectName={0}&BuildId={1}&Tab=Log", HttpUtility.UrlEncode(ProjectName), HttpUtility.UrlEncode(BuildID));
            ToolBarButtonErrors.NavigateUrl = string.Format("~/BuildLog.aspx?ProjectName={0}&BuildId={1}&Filter=Error&Tab=Log", HttpUtility.UrlEncode(ProjectName), HttpUtility.UrlEncode(BuildID));
            ToolbarButtonIgnoredErrors.NavigateUrl = string.Format("~/BuildLog.aspx?ProjectName={0}&BuildId={1}&Filter=IgnoredError&Tab=Log", HttpUtility.UrlEncode(ProjectName), HttpUtility.UrlEncode(BuildID));
            ToolbarButtonRunning.NavigateUrl = string.Format("~/BuildLog.aspx?ProjectName={0}&BuildId={1}&Filter=Running&Tab=Log", HttpUtility.UrlEncode(ProjectName), HttpUtility.UrlEncode(BuildID));

            CreateClientScript();

            // Create the project definition and last build information
            ProjectDef project = GetProject();

            // Initialized the children
            UcLastBuildResultsControl1.SetBuildValues(project, BuildServer.GetBuildHistoryItem(ProjectName, BuildID));

            // Check if we are not post back
            if (!IsPostBack && !string.IsNullOrEmpty(ProjectName))
            {
                // Show or hide the running filter button
                ToolbarButtonRunning.Visible = project.IsRunning;

                // Initialize the variables for a zero bind
                UcProjectDetailsControl1.SetValues(project);
                DynamicLogControl.RootRows = RowData.Create(BuildServer, ProjectName, BuildID, Filter, Request.QueryString["Keyword"]);

                // Check if we have supplied a search
                if (!string.IsNullOrEmpty(Request.QueryString["Keyword"]))
                {
                    // Default the text
                    TextBoxKeyword.Text = Request.QueryString["Keyword"];
                }

                // Check if we have a selected tab
                if (!string.IsNullOrEmpty(SelectedTab))
                {
                    if (string.Equals("Overview", SelectedTab, StringComparison.InvariantCultureIgnoreCase)) TabContainerBuildLog.ActiveTabIndex = 0;
                    if (string.Equals("Log", SelectedTab, StringComparison.InvariantCultureIgnoreCase)) TabContainerBuildLog.ActiveTabIndex = 1;
                    if (string.Equals("UnitTests", SelectedTab, StringComparison.InvariantCultureIgnoreCase)) TabContainerBuildLog.ActiveTabIndex = 3;
                }

                // load the unit tests
                LoadUnitTestSummary(project.Name);
            }
        }

        /// <summary>
        /// Loads the unit test summary
        /// </summary>
        /// <param name="projectName">The name of the project</param>
        public void LoadUnitTestSummary(string projectName)
        {
            // Try and load the unit test summmary
            var manager = RemotingHelper.CreateProxy<IFBServerManager>();
            var summaries = manager.GetUnitTestSummaries(projectName, BuildID);
            if (summaries != null && summaries.Length > 0)
            {
                RepeaterUnitTests.DataSource = summaries;
                RepeaterUnitTests.DataBind();
            }
            else
            {
                TabContainerBuildLog.Tabs.Remove(TabPanelUnitTestResults);
            }   
        }

        private void CreateClientScript()
        {
            // A Javascript method is added to the page that will focus out of the search filter text box and then set the focus 
            // to the corresponding button when the user presses the "enter" key once the focus is in the search filter text box.
            const string focus_script = @"
                function focusButton(e, fieldName, buttonId)
                {
                    if (e.keyCode == 13 && fieldName == 'search')
                    {
                        var button = document.getElementById(buttonId);
                        
                        button.focus();
                    }
                }";

            string tab_change_script = @"
                function HandleTabChange(sender, e)
                {
                    if (sender)
                    {
                        if (sender.get_activeTabIndex() == 2)
                        {
                            var button = $get('" + ButtonLoadStaticLog.ClientID + @"');
                   
                            button.click();
                        }  
                    }   
                }  
                ";

            Page.ClientScript.RegisterClientScriptBlock(typeof(BuildLog), "FocusFindButton", focus_script, true);
            Page.ClientScript.RegisterClientScriptBlock(typeof(BuildLog), "LoadStaticLog", tab_change_script, true);

            TextBoxKeyword.Attributes.Add("onkeydown", string.Format("focusButton(event, 'search', '{0}');", ImageButtonFind.ClientID));
        }

        /// <summary>
        /// Gets the build ID for the currently execute build
        /// </summary>
        protected string BuildID
        {
            get
            {
                // Check the build ID was supplied and is not latest - return the latest build ID
                string strQueryID = Request.QueryString["BuildID"];
                if (!string.IsNullOrEmpty(strQueryID) && !string.Equals(strQueryID, "Latest", StringComparison.InvariantCultureIgnoreCase))
                {
                    // Decode the request
                    string decodedBuildID = HttpUtility.UrlDecode(Request.QueryString["BuildID"]);

                    // Check if it exists - if it does not exist, fall back to the latest build
                    try
                    {
                        BuildHistoryDef definition = BuildServer.GetBuildHistoryItem(ProjectName, decodedBuildID);
                        if (definition != null) return decodedBuildID;
                    }
                    catch
                    {
                        LabelError.Text = string.Format("The Build ID '{0}' is not valid for the project '{1}'.", HttpUtility.HtmlEncode(decodedBuildID), HttpUtility.HtmlEncode(ProjectName));
                        LabelError.Visible = true;
                    }
                }

                // If we do not already know the build ID, look up the latest build
                if (ViewState["BuildID"] == null)
                {
                    // Get the current build
                    Build.Log_Manager.Subset<BuildHistoryDef> builds = BuildServer.GetBuildHistory(ProjectName, false, 1, 1);

                    // Check that the build log is not empty and return the build id
                    if (builds.Count > 0) ViewState["BuildID"] = builds.Items[0].BuildID;
                }

                // Return the current value
                return ViewState["BuildID"] as string;
            }
        }

        /// <summary>
        /// Gets the filter provided with this log
        /// </summary>
        private RowDataFilter Filter
        {
            get
            {
                // Return the filter if we find one - otherwise return the full filter
                if (!string.IsNullOrEmpty(Request.QueryString["Filter"]))
                {
                    // Check if the enum value exists
                    if (Enum.IsDefined(typeof(RowDataFilter), Request.QueryString["Filter"])) return (RowDataFilter)Enum.Parse(typeof(RowDataFilter), Request.QueryString["Filter"]);

                    // Check the Auto enum, does a little more work
                    if (string.Equals(Request.QueryString["Filter"], "Auto", StringComparison.InvariantCultureIgnoreCase))
                    {
                        // Get project status
                        ProjectDef projectStatus = GetProject();

                        // Check if we are running first
                        if (projectStatus.IsRunning) return RowDataFilter.Running;

                        // Check for a last result
                        if (projectStatus.LastRunResult != null)
                        {
                            // Check if result is false
                            if (!projectStatus.LastRunResult.Value) return RowDataFilter.Error;
                        }
                    }
                }

                // Return full as the backup value
                return RowDataFilter.Full;
            }
        }

        /// <summary>
        /// Gets the Selected Tab
        /// </summary>
        private string SelectedTab
        {
            get
            {
                // Return the selected tab
                return Request.QueryString["Tab"];
            }
        }

        /// <summary>
        /// Handles the Back Click event
        /// </summary>
        /// <param name="sender">Object that sent the event</param>
        /// <param name="e">Arguments for the event</param>
        protected void ImageButtonBack_Click(object sender, ImageClickEventArgs e)
        {
            // Check that the return URL is not null
            if (string.IsNullOrEmpty(Request.QueryString["ReturnURL"]))
            {
                // Redirect to the default.aspx
                Response.Redirect("~/Default.aspx", true);
            }
            else
            {
                // Redirect to the provided return URL when it stays on this site
                string returnUrl = HttpUtility.UrlDecode(Request.QueryString["ReturnURL"]);
                if (IsLocalUrl(returnUrl)) Response.Redirect(returnUrl);
                else Response.Redirect("~/Default.aspx", true);
            }
        }

        /// <summary>
        /// Checks whether a URL points within this site
        /// </summary>
        /// <param name="url">The URL to check</param>
        /// <returns>True if the URL is a local relative address</returns>
        private static bool IsLocalUrl(string url)
        {
            Uri uri;
            if (string.IsNullOrEmpty(url) || url.Trim() != url) return false;
            if (url.StartsWith("//") || url.StartsWith("/\\") || url.StartsWith("\\") || url.StartsWith("~//") || url.StartsWith("~/\\")) return false;
            return Uri.TryCreate(url, UriKind.Relative, out uri);
        }

        /// <summary>
        /// Handles the find button click event
        /// </summary>
        /// <param name="sender">Object that sent the event</param>
        /// <param name="e">Arguments for the event</param>
        protected void ImageButtonFind_Click(object sender, ImageClickEventArgs e)
        {
            // Check to see if we have a search query
            if (!string.IsNullOrEmpty(TextBoxKeyword.Text))
            {
                // We have a search term, redirect to the log with the find filter and query
                Response.Redirect(string.Format("~/BuildLog.aspx?ProjectName={0}&BuildId={1}&Filter=Find&Keyword={2}&Tab=Log", HttpUtility.UrlEncode(ProjectName), HttpUtility.UrlEncode(BuildID), HttpUtility.UrlEncode(TextBoxKeyword.Text)), true);
            }
            else
            {
                // We do not have a search term, redirect to the full log.
                Response.Redirect(string.Format("~/BuildLog.aspx?ProjectName={0}&BuildId={1}&Tab=Log", HttpUtility.UrlEncode(ProjectName), HttpUtility.UrlEncode(BuildID)));
            }
        }

        /// <summary>
        /// Loads the static log
        /// </summary>
        /// <param name="sender">Object that sent the event</param>
        /// <param name="e">Arguments for the event</param>
        protected void ButtonLoadStaticLog_Click(object sender, EventArgs e)
        {
            // Set the parameters for the log
            StaticLogControl.ProjectName = ProjectName;
            StaticLogControl.BuildId = BuildID;

            // Load the text log
            StaticLogControl.RenderLog();
        }

        /// <summary>
        /// Gets the test duration data
        /// </summary>
        /// <param name="dataItem">The data item</param>
        /// <returns>Returns the Test Duration</returns>
        protected string GetTestDuration(object dataItem)
        {
            var testResult = (FBUnitTestSummary)dataItem;
            var timeSpan = TimeSpan.FromMilliseconds(testResult.TotalDuration);
            return ContentFormatters.FormatTimeSpan(timeSpan);
        }
    }
}
