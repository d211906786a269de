/*
 * Shows one project's status row. The host page calls SetValues with a ProjectDef. That call
 * builds the title text, status image, RSS link and toolbar links, then passes the same project to
 * the last-results, details and stats child controls. Permission checks cast the host page to
 * CommonPage, so the control has to sit on a page of that type. OnInit hooks the page's
 * LoadComplete event so that the start button's onclick handling is settled late, once
 * ProjectStartPrompt has decided whether it will show.
 */
using System;
using System.Web.UI.WebControls;
using SolviRia.FinalBuilderServer.ServerAPI;
using SolviRia.FinalBuilderServer.Web.Classes;
using SolviRia.FinalBuilderServer.Management.Roles;

namespace SolviRia.FinalBuilderServer.Web.UserControls
{
    public partial class ucBuildStatusControl : CommonUserControl
    {
        protected System.Web.UI.WebControls.Image ImageStatus;
        protected System.Web.UI.WebControls.Label LabelProject;
        protected System.Web.UI.WebControls.HyperLink HyperLinkRSS;
        protected ucToolbarLinkButton ToolBarButtonStart;
        protected ucToolbarLinkButton ToolBarButtonStop;
        protected ucToolbarLinkButton ToolBarButtonViewLog;
        protected ucToolbarLinkButton ToolbarButtonProjectHistory;
        protected ucToolbarLinkButton ToolbarButtonEdit;
        protected System.Web.UI.HtmlControls.HtmlTableRow trTriggerErrors;
        protected System.Web.UI.WebControls.HyperLink lnkEditProject;
        protected ucLastBuildResultsControl ucLastBuildResultsControl1;
        protected ucProjectStatsControl UcProjectStatsControl1;
        protected ucProjectDetailsControl UcProjectDetailsControl1;      
        protected SolviRia.FinalBuilderServer.Web.Classes.PopupPanel PopupPanelPrompt;
        protected System.Web.UI.WebControls.Image ImageVariablePrompt;
        protected System.Web.UI.WebControls.Label LabelVariablePrompt;
        protected System.Web.UI.WebControls.HyperLink HyperLinkPopupPanelClose;
        protected System.Web.UI.WebControls.Image ImagePopupPanelClose;
        protected ucProjectStartPrompt ProjectStartPrompt;

        protected void Page_Load(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// The work is deferred to LoadComplete, which the page raises after the Load stage of
        /// every control, so ShouldDisplay is read after the prompt has been configured.
        /// </summary>
        protected override void OnInit(EventArgs e)
        {
            this.Page.LoadComplete += OnPageLoadComplete;
        }

        /// <summary>
        /// Depends on SetValues having configured ProjectStartPrompt earlier in the same request;
        /// without that, ShouldDisplay reflects the prompt's own defaults.
        /// </summary>
        private void OnPageLoadComplete(object sender, EventArgs e)
        {
            //if there isn't a variable prompt then start event not cancellable
            //event handle needs to be removed.
            if (!ProjectStartPrompt.ShouldDisplay)
                ToolBarButtonStart.RemoveAttribute("onclick");
        }

        /// <summary>
        /// The first matching case in the status chain sets the suffix on the title, and a later
        /// block can still replace the image. hideLogForAnonymous only takes effect for
        /// unauthenticated requests, where it hides the log and history links even after they were
        /// made visible.
        /// </summary>
        public void SetValues(ProjectDef project, bool hideLogForAnonymous)
        {
            LabelProject.Text = project.Name;
            // Authenticated users get their authentication token added as a second URL-encoded
            // query value; anonymous users get only the encoded project name.
            if (Request.IsAuthenticated)
            {
                HyperLinkRSS.NavigateUrl = string.Format("~/Rss.ashx?Project={0}&Token={1}",
                    System.Web.HttpUtility.UrlEncode(project.Name),
                    System.Web.HttpUtility.UrlEncode(CommonPage.AuthenticationToken));
            }
            else
            {
                HyperLinkRSS.NavigateUrl = "~/Rss.ashx?Project=" + System.Web.HttpUtility.UrlEncode(project.Name);
            }

            // The chain runs in this order: running, never run (LastRunResult null), suspended,
            // queued, idle. For example, a project that is both suspended and queued shows only
            // "[Suspended]".
            if (project.IsRunning)
            {
                // CurrentBuildStartTime is read through .Value, so a running project must have a
                // start time set. The "today" test uses the server's local date: a build started
                // at 23:50 yesterday shows "started on" with its date.
                if (project.CurrentBuildStartTime.Value.Date == DateTime.Now.Date)
                {
                    LabelProject.Text = LabelProject.Text + " [Running - started at " + project.CurrentBuildStartTime.Value.ToShortTimeString() + " today]";
                }
                else
                {
                    LabelProject.Text = LabelProject.Text + " [Running - started on " + project.CurrentBuildStartTime.Value.ToShortDateString() + "]";
                }
                ImageStatus.ImageUrl = "../images/ProjectRunning.gif";
                ImageStatus.Visible = true;
            }
            else if (project.LastRunResult == null)
            {
                ImageStatus.ImageUrl = "../Images/ProjectIdle.gif";
                ImageStatus.Visible = true;
            }
            else if (project.Status == ProjectStatus.Suspended)
            {
                LabelProject.Text = LabelProject.Text + " [Suspended]";
                ImageStatus.ImageUrl = "~/Images/ProjectSuspend.gif";
            }
            else if( CommonPage.BuildServer.IsProjectQueued(project.Name) )
            {
                LabelProject.Text += " [Queued]";
            }
            else
            {
                LabelProject.Text = LabelProject.Text + " [Idle]";
            }

            // The view-log link needs a recorded run or a run in progress. The history link also
            // appears after a system-error run that may have no LastRunDate.
            if (project.LastRunDate != null || project.IsRunning)
            {
                ToolBarButtonViewLog.Visible = true;
                ToolBarButtonViewLog.NavigateUrl = "~/BuildLog.aspx?ProjectName=" + System.Web.HttpUtility.UrlEncode(project.Name) + "&BuildID=Latest&Filter=Auto&Tab=Log";
            }

            if (project.LastRunDate != null || project.LastRunSystemError || project.IsRunning)
            {
                ToolbarButtonProjectHistory.Visible = true;
                ToolbarButtonProjectHistory.NavigateUrl = "~/ProjectHistory.aspx?ProjectName=" + System.Web.HttpUtility.UrlEncode(project.Name);
            }

            // This second image pass applies only to idle, non-suspended projects with non-empty
            // stats, and it overrides the image from the chain. A false last result gives the
            // failure image, and a queued project then gets the queued image on top. Example: an
            // idle project whose last run failed and which is queued ends with ProjectQueued.gif.
            // A true result keeps the chain's image.
            if (!project.IsRunning && project.Stats != null && !project.Stats.IsEmpty && project.Status != ProjectStatus.Suspended)
            {
                ImageStatus.Visible = true;
                if( project.Stats.LastRunResult != null )
                {
                    if (project.Stats.LastRunResult == false)
                        ImageStatus.ImageUrl = "../images/ProjectFailure.gif";
                }
                
                if( CommonPage.BuildServer.IsProjectQueued(project.Name))
                {
                    ImageStatus.ImageUrl = "~/Images/ProjectQueued.gif";
                }
            }

            if (project.TriggersInError)
            {
                trTriggerErrors.Visible = true;
                // Request.FilePath is placed into ReturnUrl as is, and the #Triggers fragment is
                // appended after the query string.
                lnkEditProject.NavigateUrl = string.Format("~/ProjectEdit.aspx?ReturnUrl={0}&ProjectName={1}#Triggers",
                    Request.FilePath,
                    System.Web.HttpUtility.UrlEncode(project.Name));
            }
            // The edit, stop and start buttons are configured only here. For anonymous requests
            // they keep whatever visibility the markup gives them.
            if (Request.IsAuthenticated)
            {
                if (HasPermission(Management.Roles.Permission.ModifyProjects, project))
                {
                    ToolbarButtonEdit.Visible = true;
                    ToolbarButtonEdit.NavigateUrl = "~/ProjectEdit.aspx?ReturnUrl=Default.aspx&ProjectName=" + System.Web.HttpUtility.UrlEncode(project.Name);
                }

                if (project.IsRunning && HasPermission(Management.Roles.Permission.StopProjects, project))
                {
                    ToolBarButtonStop.Visible = true;
                    // The force-stop form appears only when both StopRequested and
                    // TerminateRequested are set. Both forms link to the same StopProject URL with
                    // CommonPage.StartStopKey and differ only in icon, text and confirm prompt.
                    if (project.StopRequested && project.TerminateRequested)
                    {
                        ToolBarButtonStop.ImageUrl = "~/Images/ProjectTerminate.gif";
                        ToolBarButtonStop.Text = "Force Stop";
                        ToolBarButtonStop.NavigateUrl = "~/Default.aspx?StopProject=" + System.Web.HttpUtility.UrlEncode(project.Name) + "&Key=" + CommonPage.StartStopKey;
                        ToolBarButtonStop.ClientScript = "return confirm('Are you sure you want to force this project to stop?');";
                    }
                    else
                    {
                        ToolBarButtonStop.ImageUrl = "~/Images/ProjectStop.gif";
                        ToolBarButtonStop.NavigateUrl = "~/Default.aspx?StopProject=" + System.Web.HttpUtility.UrlEncode(project.Name) + "&Key=" + CommonPage.StartStopKey;
                        ToolBarButtonStop.Text = "Stop Running";
                        ToolBarButtonStop.ClientScript = "return confirm('Are you sure you want to stop this project?');";
                    }
                }

                // The start link is set before the permission check. Its text becomes "Queue
                // Build" while the project is running, because another start then queues a build.
                ToolBarButtonStart.ImageUrl = "~/Images/ProjectStart.gif";
                ToolBarButtonStart.Text = project.IsRunning ? "Queue Build" : "Start Running";
                ToolBarButtonStart.NavigateUrl = "~/Default.aspx?StartProject=" + System.Web.HttpUtility.UrlEncode(project.Name) + "&Key=" + CommonPage.StartStopKey;

                if (HasPermission(Management.Roles.Permission.StartProjects, project))
                {
                    ToolBarButtonStart.Visible = true;
                    ProjectStartPrompt.Visible = true;
                    LabelVariablePrompt.Text = project.Name;
                    ProjectStartPrompt.ProjectName = project.Name;
                    ToolBarButtonStart.ClientScript = "StopStatusTimer();";
                    // This ties the popup prompt to the start button by the button's control ID.
                    PopupPanelPrompt.TriggerControl = ToolBarButtonStart.ID;

                    // Stops at the first variable that has a prompt. The result only picks the
                    // icon; whether the prompt actually shows is left to
                    // ProjectStartPrompt.ShouldDisplay in OnPageLoadComplete.
                    bool shouldDisplay = false;
                    foreach (VariableDef variable in project.VariablesToSet)
                    {
                        if (variable.Prompt != null)
                        {
                            shouldDisplay = true;
                            break;
                        }
                    }

                    ToolBarButtonStart.ImageUrl = shouldDisplay ? "~/Images/ProjectVariablePrompt.gif" : "~/Images/ProjectStart.gif";
                }
                else
                {
                    ToolBarButtonStart.Visible = false;
                    ProjectStartPrompt.Visible = false;
                }
            }
            else
            {
                // Hides the log and history links for anonymous users even if the checks above
                // made them visible.
                if (hideLogForAnonymous)
                {
                    ToolBarButtonViewLog.Visible = false;
                    ToolbarButtonProjectHistory.Visible = false;
                }
            }

            // Each child control receives the same ProjectDef after this control has set its own
            // fields.
            ucLastBuildResultsControl1.SetLastBuildValues(project);
            UcProjectDetailsControl1.SetValues(project);
            UcProjectStatsControl1.SetValues(project);
        }

        /// <summary>
        /// Casts Page to CommonPage, so a host page of any other type throws InvalidCastException.
        /// The check is made against the project's ProjectID.
        /// </summary>
        private bool HasPermission(Management.Roles.Permission permission, ProjectDef project)
        {
            return ((CommonPage)Page).IsAuthorized(permission, project.ProjectID);
        }
    }
}
