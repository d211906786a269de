/*
 * Shows projects as rows of a grid. It is registered as the "List" view through its View
 * attribute. SetValues binds the grid to a sequence of ProjectDef objects, and while it binds, the
 * Get* helpers turn each project into status images, text, colours, URLs and tooltips.
 * GridViewProjects_RowDataBound then disables links for which the user lacks permission, disables
 * log and history links for projects that never ran, and sizes the success/failure bars.
 * GridViewProjects_DataBound hides any column in which every row's cell was disabled. After the
 * page loads, Page_LoadComplete removes the confirm/onclick script from rows whose start prompt is
 * not shown.
 */
namespace SolviRia.FinalBuilderServer.Web.Views {
    #region Using directives

using System;
using System.Collections.Generic;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using SolviRia.FinalBuilderServer;
using SolviRia.FinalBuilderServer.ServerAPI;
using SolviRia.FinalBuilderServer.Web.Classes;
using SolviRia.FinalBuilderServer.Web.UserControls;
    using System.Web.UI.HtmlControls;
    using SolviRia.FinalBuilderServer.Management.Roles;
using System.Drawing;
using Image = System.Web.UI.WebControls.Image;

#endregion
    
    [View(ucListViewControl.VIEW_NAME, "~/Views/ucListViewControl.ascx")]
    [ViewStateModeById()]
    public partial class ucListViewControl : CommonUserControl, IView
    {
        /// <summary>
        /// View name that ViewRegistry uses as its key. It must differ from every other view's
        /// name, because the registry throws on duplicates.
        /// </summary>
        private const string VIEW_NAME = "List";

		/// <summary>
		/// Written by SetValues and read by GetShowLogForAnonymous. It stays false until SetValues
		/// runs.
		/// </summary>
		private bool _hideLogForAnonymous;

        protected void Page_Load(object sender, EventArgs e)
        {
			// LoadComplete fires after every control's Load has run, so the handler reads each
			// row's start prompt only after that prompt has finished loading.
			this.Page.LoadComplete += new EventHandler(Page_LoadComplete);
        }

		/// <summary>
		/// For each data row whose ProjectStartPrompt says it will not display, removes the onclick
		/// that RowDataBound added to HyperLinkControl, so a click follows the link without running
		/// the script. A row that lacks either control is left as it is.
		/// </summary>
		private void Page_LoadComplete(object sender, EventArgs e)
		{
            foreach (GridViewRow row in GridViewProjects.Rows)
            {
                if (row.RowType == DataControlRowType.DataRow)
                {
					ucProjectStartPrompt startPrompt = row.FindControl("ProjectStartPrompt") as ucProjectStartPrompt;
					
					if (startPrompt != null)
					{
						if (!startPrompt.ShouldDisplay)
						{
							HyperLink controlLink = row.FindControl("HyperLinkControl") as HyperLink;
							if (controlLink != null)
							{
								controlLink.Attributes.Remove("onclick");
							}
						}
					}
                }
            }
		}

        #region IView Members

        public void SetValues(IEnumerable<ProjectDef> projectCollection, bool hideLogForAnonymous)
        {
			// Stored before DataBind so that anything evaluated while rows bind sees the new
			// value.
			_hideLogForAnonymous = hideLogForAnonymous;
            GridViewProjects.DataSource = projectCollection;
            // DataBind raises RowDataBound for each row and then DataBound once, and the column
            // hiding there depends on the cells disabled during the row events.
            GridViewProjects.DataBind();
        }

        #endregion

        /// <summary>
        /// dataItem must be a ProjectDef. A project that is not running but sits in the build
        /// server queue gets the queued image whatever its Status. Otherwise the Status picks the
        /// image. ConfigurationError, Failure, Terminated and TimedOut share the failure image,
        /// while Running, Stopping, Terminating and any status not listed share the running image.
        /// </summary>
        protected string GetStatusImage(object dataItem)
        {
            ProjectDef projectDef = dataItem as ProjectDef;
			if (!projectDef.IsRunning && CommonPage.BuildServer.IsProjectQueued(projectDef.Name))
				return "~/Images/ProjectQueued.gif";

            switch (projectDef.Status)
            {
                case ProjectStatus.NeverRun:
                    return "~/Images/ProjectIdle.gif";
				case ProjectStatus.ConfigurationError:
					return "~/Images/ProjectFailure.gif";
				case ProjectStatus.Failure:
					return "~/Images/ProjectFailure.gif";
				case ProjectStatus.Success:
					return "~/Images/ProjectSuccess.gif";
				case ProjectStatus.Running:
					return "~/Images/ProjectRunning.gif";
				case ProjectStatus.Stopping:
					return "~/Images/ProjectRunning.gif";
				case ProjectStatus.Terminated:
					return "~/Images/ProjectFailure.gif";
				case ProjectStatus.Terminating:
					return "~/Images/ProjectRunning.gif";
				case ProjectStatus.Suspended:
					return "~/Images/ProjectSuspend.gif";
				case ProjectStatus.TimedOut:
					return "~/Images/ProjectFailure.gif";
                default:
                    return "~/Images/ProjectRunning.gif";
            }
        }
        
        /// <summary>
        /// dataItem must be a ProjectDef. NeverRun gives empty text, and ConfigurationError is
        /// shown as "Error". Any status not listed throws ApplicationException, whereas
        /// GetStatusImage falls back to the running image.
        /// </summary>
        protected string GetStatusText(object dataItem)
        {
            ProjectDef projectDef = dataItem as ProjectDef;

            switch (projectDef.Status)
            {
                case ProjectStatus.NeverRun:
                    return string.Empty;
                case ProjectStatus.ConfigurationError:
                    return "Error";
                case ProjectStatus.Failure:
                    return "Failure";
                case ProjectStatus.Success:
                    return "Success";
                case ProjectStatus.Running:
                    return "Running";
                case ProjectStatus.Stopping:
                    return "Stopping";
                case ProjectStatus.Terminated:
                    return "Terminated";
                case ProjectStatus.Terminating:
                    return "Terminating";
                case ProjectStatus.Suspended:
                    return "Suspended";
                case ProjectStatus.TimedOut:
                    return "Timed Out";
                default:
                    throw new ApplicationException("Unknown status " + projectDef.Status);
            }
        }
        
        /// <summary>
        /// Failure, TimedOut, ConfigurationError and Terminated give red, Suspended gives dark blue
        /// and Success gives green. Any other status depends on IsRunning: for example, Stopping
        /// while running gives orange, and NeverRun when idle gives black.
        /// </summary>
        protected Color GetStatusColor(object dataItem)
        {
            ProjectDef projectDef = dataItem as ProjectDef;
            
            switch (projectDef.Status)
            {
                case ProjectStatus.Failure: 
                case ProjectStatus.TimedOut:
                    return Color.Red;
				case ProjectStatus.Suspended:
					return Color.DarkBlue;
                case ProjectStatus.Success: 
                    return Color.Green;
                case ProjectStatus.ConfigurationError: 
                    return Color.Red;
                case ProjectStatus.Terminated: 
                    return Color.Red;
                default:
                    if (projectDef.IsRunning)
                    {
                        return Color.Orange;
                    }
                    else
                    {
                        return Color.Black;
                    }
                    
            }
        }
        
		/// <summary>
		/// Returns a link only when Status is Failure, and an empty string otherwise. The project
		/// name is URL-encoded into the query.
		/// </summary>
		protected string GetResponsibilityLink(object dataItem)
        {
            ProjectDef projectInfo = dataItem as ProjectDef;
            
            if (projectInfo.Status == ProjectStatus.Failure)
            {
                return string.Format("~/ProjectFailureResponsibility.aspx?ProjectName={0}", HttpUtility.UrlEncode(projectInfo.Name));
            }
            else
            {
                return string.Empty;
            }
        }

        /// <summary>
        /// A null item or a status other than Failure gives empty text. For a failure, the text is
        /// "No one" when no responsibility is recorded, the user's full name when CommonPage.Users
        /// knows the username, and "Unknown" when it does not.
        /// </summary>
        protected string GetResponsibilityText(object dataItem)
        {
            ProjectDef projectInfo = dataItem as ProjectDef;
            
            if (projectInfo != null)
            {
                if (projectInfo.Status == ProjectStatus.Failure)
                {
                    if (projectInfo.FailureResponsibility == null)
                    {
                        return "[Responsibility: No one]";
                    }
                    else if (CommonPage.Users.Exists(projectInfo.FailureResponsibility.Username))
                    {
                        return string.Format("[Responsibility {0}]", CommonPage.Users.GetUser(projectInfo.FailureResponsibility.Username).FullName);
                    }
                    else
                    {
                        return "[Responsibility: Unknown]";
                    }
                }
                else
                {
                    return string.Empty;
                }
            }
            else
            {
                return string.Empty;
            }
        }

		protected bool GetIsProjectFailure(object dataItem)
		{
			// This uses a direct cast instead of as, so the item must be a ProjectDef or the cast
			// throws.
			return ((ProjectDef)dataItem).Status == ProjectStatus.Failure;
		}

		/// <summary>
		/// While a build is running, returns the user who started the current build. Otherwise it
		/// returns the starter of the last run from Stats, if Stats is present and not empty, or
		/// else an empty string.
		/// </summary>
		protected string GetStartedBy(object dataItem)
		{
			ProjectDef projectDef = dataItem as ProjectDef;
			if (projectDef.IsRunning)
			{
				return projectDef.CurrentBuildStartedBy;
			}

			if (projectDef.Stats != null && !projectDef.Stats.IsEmpty)
			{
				return projectDef.Stats.LastRunStartedBy;
			}

			return string.Empty;
		}

        /// <summary>
        /// While running, CurrentBuildStartTime must have a value, because .Value is read directly.
        /// Dates are formatted with the default ToString, so the current thread's culture sets
        /// their format.
        /// </summary>
        protected string GetLastRunDate(object dataItem)
        {
            ProjectDef projectDef = dataItem as ProjectDef;
            
            if (projectDef.IsRunning)
            {
                return projectDef.CurrentBuildStartTime.Value.ToString();
            }

            if (projectDef.Stats != null && !projectDef.Stats.IsEmpty)
            {
                if (projectDef.Stats.LastRunDate.HasValue)
                {
                    return projectDef.Stats.LastRunDate.Value.ToString();
                }
            }
			return string.Empty;
        }
        
        /// <summary>
        /// For a running build, the elapsed time is local DateTime.Now minus the current start
        /// time: a start at 10:00:00 read at 10:05:30 passes 5 min 30 s to FormatTimeSpan.
        /// </summary>
        protected string GetElapsedTime(object dataItem)
        {
            ProjectDef projectDef = dataItem as ProjectDef;

            if (projectDef.IsRunning)
            {
                TimeSpan ts = DateTime.Now - projectDef.CurrentBuildStartTime.Value;
                return ContentFormatters.FormatTimeSpan(ts);
            }

            if (projectDef.Stats != null && !projectDef.Stats.IsEmpty)
            {
				// A finished run counts only if it has a result or was terminated. A terminated
				// run returns empty. Otherwise LastRunFinish and LastRunDate must both hold
				// values, because both are read with .Value.
				if (projectDef.Stats.LastRunResult.HasValue || projectDef.Stats.LastRunTerminated)
                {
					//If project was terminated, don't even bother showing elapsed time.
					if (projectDef.Stats.LastRunTerminated)
					{
						return string.Empty;
					}

					DateTime finish = projectDef.Stats.LastRunFinish.Value;
                    TimeSpan ts = finish - projectDef.Stats.LastRunDate.Value;
                    return ContentFormatters.FormatTimeSpan(ts);
                }
            }

			return string.Empty;
        }

        /// <summary>
        /// A running project shows the stop image, or the terminate image once a stop has been
        /// requested. An idle project shows the variable-prompt image if any VariablesToSet entry
        /// has a non-null Prompt, and the start image otherwise.
        /// </summary>
        protected string GetControlImage(object dataItem)
        {
            ProjectDef projectDef = dataItem as ProjectDef;

            if (projectDef.IsRunning)
            {
                if (projectDef.StopRequested)
                {
                    return "~/Images/ProjectTerminate.gif";
                }
                else
                {
                    return "~/Images/ProjectStop.gif";
                }
            }
            else
            {
                bool hasPrompts = false;
                foreach (VariableDef varDef in projectDef.VariablesToSet)
                {
                    if (varDef.Prompt != null)
                    {
                        hasPrompts = true;
                        break;
                    }
                }

                if (hasPrompts)
                {
                    return "~/Images/ProjectVariablePrompt.gif";
                }
                else
                {
                    return "~/Images/ProjectStart.gif";
                }
            }
        }

        /// <summary>
        /// For a running project, the onclick returns the confirm result, and declining cancels the
        /// link's navigation. An idle project calls StopStatusTimer before it navigates.
        /// Page_LoadComplete may later strip this onclick.
        /// </summary>
        protected string GetControlClientScript(object dataItem)
        {
            ProjectDef projectDef = dataItem as ProjectDef;
            
            if (projectDef.IsRunning)
            {
                if (projectDef.StopRequested)
                {
                    return "return confirm('Are you sure you want to force this project to stop?');";
                }
                else
                {
                    return "return confirm('Are you sure you want to stop this project?');";
                }
            }
            else
            {
                return "StopStatusTimer();";
            }
        }

        /// <summary>
        /// Uses the same Prompt scan as GetControlImage but always returns false while the project
        /// is running. The two must agree so that the prompt image and the prompt display match.
        /// </summary>
        protected bool GetDisplayVariablePrompt(object dataItem)
        {
            ProjectDef projectDef = dataItem as ProjectDef;
            
            bool hasPrompts = false;
            if (!projectDef.IsRunning)
            {
                foreach (VariableDef varDef in projectDef.VariablesToSet)
                {
                    if (varDef.Prompt != null)
                    {
                        hasPrompts = true;
                        break;
                    }
                }
            }
            
            return hasPrompts;
        }

        /// <summary>
        /// A running project gets a StopProject URL whether or not a stop was already requested,
        /// and an idle one gets a StartProject URL. For example, a project named "My App" gives
        /// StartProject=My+App, followed by the page's StartStopKey.
        /// </summary>
        protected string GetControlUrl(object dataItem)
        {
            ProjectDef projectDef = dataItem as ProjectDef;

            if (projectDef == null)
            {
                return string.Empty;
            }
            if (projectDef.IsRunning)
            {
                if (projectDef.StopRequested)
                {
                    return "~/Default.aspx?StopProject=" + HttpUtility.UrlEncode(projectDef.Name) + "&Key=" + CommonPage.StartStopKey;
                }
                else
                {
                    return "~/Default.aspx?StopProject=" + HttpUtility.UrlEncode(projectDef.Name) + "&Key=" + CommonPage.StartStopKey;
                }
            }
            else
            {
                return "~/Default.aspx?StartProject=" + HttpUtility.UrlEncode(projectDef.Name) + "&Key=" + CommonPage.StartStopKey;
            }
        }
        
        /// <summary>
        /// These tooltips follow the same three states as GetControlImage: force stop, stop and
        /// start.
        /// </summary>
        protected string GetControlToolTip(object dataItem)
        {
            ProjectDef projectDef = dataItem as ProjectDef;

            if (projectDef == null)
            {
                return string.Empty;
            }

            if (projectDef.IsRunning)
            {
                if (projectDef.StopRequested)
                {
                    return "Force the project to stop";
                }
                else
                {
                    return "Stop the project";
                }
            }
            else
            {
                return "Start the project";
            }
        }

        /// <summary>
        /// The edit page is told to return to Default.aspx afterwards.
        /// </summary>
        protected string GetProjectEditUrl(object dataItem)
        {
            ProjectDef projectDef = dataItem as ProjectDef;

            if (projectDef == null)
            {
                return string.Empty;
            }
            return "~/ProjectEdit.aspx?ReturnUrl=Default.aspx&ProjectName=" + HttpUtility.UrlEncode(projectDef.Name);
        }

		protected string GetProjectLogUrl(object dataItem)
		{
			ProjectDef projectDef = dataItem as ProjectDef;

			if (projectDef == null)
			{
				return string.Empty;
			}
			// Always opens the latest build, with the Auto filter and the Log tab selected.
			return "~/BuildLog.aspx?ProjectName=" + HttpUtility.UrlEncode(projectDef.Name) + "&BuildID=Latest&Filter=Auto&Tab=Log";
		}

		protected string GetProjectHistoryUrl(object dataItem)
		{
			ProjectDef projectDef = dataItem as ProjectDef;

			if (projectDef == null)
			{
				return string.Empty;
			}
			return "~/ProjectHistory.aspx?ProjectName=" + HttpUtility.UrlEncode(projectDef.Name);
		}

		/// <summary>
		/// Authenticated users get their URL-encoded AuthenticationToken added to the feed link as
		/// Token. Anonymous users get only the project name.
		/// </summary>
		protected string GetProjectRSSUrl(object dataItem)
		{
			ProjectDef projectDef = dataItem as ProjectDef;
			if (projectDef != null)
			{
				if (Request.IsAuthenticated)
				{
					return string.Format("~/Rss.ashx?Project={0}&Token={1}", HttpUtility.UrlEncode(projectDef.Name), HttpUtility.UrlEncode(CommonPage.AuthenticationToken));
				}
				else
				{
					return "~/Rss.ashx?Project=" + HttpUtility.UrlEncode(projectDef.Name);
				}
			}
			else
			{
				return string.Empty;
			}
		}

		/// <summary>
		/// An authenticated user always gets true. An anonymous user gets the inverse of the flag
		/// set in SetValues, so a hide flag of true gives false.
		/// </summary>
		protected bool GetShowLogForAnonymous
		{
			get
			{
				if (this.Page.User.Identity.IsAuthenticated)
				{
					return true;
				}
				return !_hideLogForAnonymous;
			}
		}
		/// <summary>
		/// Runs once per bound row, and only data rows holding a ProjectDef are changed. The edit
		/// check is a global permission, while the start and stop checks pass the project ID. The
		/// cells disabled here decide which columns GridViewProjects_DataBound hides later.
		/// </summary>
		protected void GridViewProjects_RowDataBound(object sender, GridViewRowEventArgs e)
		{
			if (e.Row.RowType == DataControlRowType.DataRow)
			{
				ProjectDef projectDef = e.Row.DataItem as ProjectDef;
				if (projectDef != null)
				{
					HyperLink controlLink = e.Row.FindControl("HyperLinkControl") as HyperLink;
					string projectID = projectDef.ProjectID;

					//Disable the Project Edit Control if not authorized
					if (!CommonPage.IsAuthorized(Permission.ModifyProjects))
					{
                        // Cell index 9 is the edit column and index 6 is the control column, so
                        // these indexes must follow the grid's column order in the markup.
                        e.Row.Cells[9].Enabled = false;

						HyperLink linkEdit = (HyperLink)e.Row.Cells[9].FindControl("HyperLinkEdit");
							linkEdit.NavigateUrl = string.Empty;
							linkEdit.Enabled = false;
							linkEdit.ImageUrl = "~/images/ProjectEdit_Disabled.gif";
					}

					//Disable the Project Control Link if not authorized
					if (projectDef.IsRunning)
					{
						// A running project needs StopProjects and an idle one needs
						// StartProjects. If the permission is missing, the control link becomes a
						// disabled image with no URL.
						if (!CommonPage.IsAuthorized(Permission.StopProjects, projectID))
						{
                            e.Row.Cells[6].Enabled = false;
							controlLink.NavigateUrl = string.Empty;
							controlLink.Enabled = false;
							controlLink.ImageUrl = "~/images/ProjectStop_Disabled.gif";
						}
					}

					//Disable the Project Control Link if not authorized
					if (!projectDef.IsRunning)
					{
						if (!CommonPage.IsAuthorized(Permission.StartProjects, projectID))
						{
                            e.Row.Cells[6].Enabled = false;
							controlLink.NavigateUrl = string.Empty;
							controlLink.Enabled = false;
							controlLink.ImageUrl = "~/images/ProjectStart_Disabled.gif";
						}
					}

					//Setup the onclick (confirm) script for the Project Control Link
					if (controlLink.Enabled)
					{
						// Only an enabled link gets the confirm/start script, so a disabled link
						// has no onclick.
						controlLink.Attributes.Add("onclick", this.GetControlClientScript(projectDef));
					}

					//Disable the View and Build History links if the project has never been run.
					if (projectDef.LastRunDate == null && !projectDef.IsRunning)
					{
						// A project with no LastRunDate that is not running has no log or history
						// to show, so each link that is present becomes a disabled image with an
						// empty URL.
						if(e.Row.FindControl("HyperLinkLog") as HyperLink != null)
						{
							HyperLink linkLog = (HyperLink)e.Row.FindControl("HyperLinkLog");

							linkLog.ImageUrl = "~/Images/View_Disabled.gif";
							linkLog.ToolTip = "(Disabled) View the Build Log";
							linkLog.NavigateUrl = string.Empty;
						}

						if(e.Row.FindControl("HyperLinkHistory") as HyperLink != null)
						{
							HyperLink linkHist = (HyperLink)e.Row.FindControl("HyperLinkHistory");

							linkHist.ImageUrl = "~/Images/ProjectBuildHistory_Disabled.gif";
							linkHist.ToolTip = "(Disabled) View the Project's History";
							linkHist.NavigateUrl = string.Empty;
						}
					}
				
					//Size the success/failure history bars
					Image successBar = e.Row.FindControl("ImageBarSuccess") as Image;
					Image failureBar = e.Row.FindControl("ImageBarFailure") as Image;
				
					if (projectDef.Stats != null && !projectDef.Stats.IsEmpty)
					{
						if (successBar != null && failureBar != null)
						{
							// Bar widths are whole-number percentages from integer division. For
							// example, 7 successes and 3 failures give 70 and 30, while 2 and 1
							// give 66 and 33, so the two widths can add up to less than 100.
							Int32 barTotal = projectDef.Stats.TotalSuccess + projectDef.Stats.TotalFailed;

							// When the total is zero, the bars keep their markup size and get no
							// tooltip.
							if (barTotal > 0)
							{
								// Assigning an int converts it to a pixel Unit, so the bars
								// together span at most 100 pixels.
								successBar.Width = projectDef.Stats.TotalSuccess * 100 / barTotal;
								failureBar.Width = projectDef.Stats.TotalFailed * 100 / barTotal;

								//Set the Success & Failure toolTips
								String toolTip = String.Format("{0} successful and {1} failed builds ({2}% success)",
									projectDef.Stats.TotalSuccess,
									projectDef.Stats.TotalFailed,
									projectDef.Stats.TotalSuccess * 100 / barTotal);

								successBar.ToolTip = toolTip;
								failureBar.ToolTip = toolTip;
							}
						}
					}
					else
					{
						// Runs when Stats is null or empty, and both bar images must exist here,
						// because they are used without a null check.
						successBar.Visible = false;
						failureBar.Visible = false;
					}

					if (projectDef.TriggersInError)
					{
						// Shown when the project reports triggers in error, and the span must
						// exist in the row.
						Control spanTriggerError = e.Row.FindControl("spanTriggerError");
						spanTriggerError.Visible = true;
					}

					if (projectDef.Status == ProjectStatus.ConfigurationError)
					{
						// Shown when Status is ConfigurationError, and this span must also exist
						// in the row.
						Control spanConfigError = e.Row.FindControl("spanConfigError");
						spanConfigError.Visible = true;
					}
				}
			}
		}

        /// <summary>
        /// Runs after every row has been bound, and hides each column in which no row has an
        /// enabled cell. For example, a user without ModifyProjects has cell 9 disabled in every
        /// row, so the edit column disappears. With zero rows, allColumn stays true, so every
        /// column is hidden.
        /// </summary>
        protected void GridViewProjects_DataBound(object sender, EventArgs e)
        {
            //Hide every column whose cells are all disabled
            for (int col = 0; col < GridViewProjects.Columns.Count; col++)
            {
                bool allColumn = true;
                foreach (GridViewRow row in GridViewProjects.Rows)
                {
                    if (row.Cells[col].Enabled)
                    {
                        allColumn = false;
                        break;
                    }
                }

                GridViewProjects.Columns[col].Visible = !allColumn;
            }
        }

        #region Utility Functions

        /// <summary>
        /// Builds the same failure-responsibility URL as GetResponsibilityLink, but from a bare
        /// name and without checking the status.
        /// </summary>
        protected string GetFailureResponsibilityUrl(string projectName)
        {
            return string.Format("~/ProjectFailureResponsibility.aspx?ProjectName={0}", HttpUtility.UrlEncode(projectName));
        }
        #endregion Utility Functions
    }
}
