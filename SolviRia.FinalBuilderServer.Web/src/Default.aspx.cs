/*
 * Renders the build project dashboard. Each load reads the server options, restores the view, sort
 * and grouping choices, may run a start or stop request taken from the query string, and then
 * renders the filtered projects. On the first request each choice comes from session if present,
 * otherwise from the signed-in user's profile, otherwise from the server's appearance defaults.
 * The change handlers write the new choice back to session, and to the profile for signed-in
 * users, so later loads read it from session. BindProjects groups the projects, sorts each group
 * and adds one group control per group.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using SolviRia.FinalBuilderServer.ServerAPI;
using SolviRia.FinalBuilderServer.Web.Classes;
using SolviRia.FinalBuilderServer.Web.UserControls;
using SolviRia.FinalBuilderServer.Web.Views;
using System.Web.UI.HtmlControls;
using SolviRia.FinalBuilderServer.Management.Profiles;
using SolviRia.FinalBuilderServer.Management.Authentication;
using SolviRia.FinalBuilderServer.Management.Roles;

namespace SolviRia.FinalBuilderServer.Web
{
	public partial class Default : CommonPage
	{
        /// <summary>
        /// Set only by ProjectFilterControl_SelectionChanged, and only for comparable filters; it
        /// starts false on each request because the page object is recreated.
        /// </summary>
        protected bool ShowOptionsAfterPostBack;

		protected void Page_Load(object sender, EventArgs e)
		{
			// Runs on every request, postbacks included, because event subscriptions are not kept
			// between requests.
			ProjectFilterControl.InitialiseFilters();
			ProjectFilterControl.SelectionChanged += ProjectFilterControl_SelectionChanged;

			if (Request.IsAuthenticated)
			{
				// The token is URL-encoded because it travels in the query string.
				LinkRssFeed.NavigateUrl = String.Format("~/RSS.ashx?Token={0}", HttpUtility.UrlEncode(AuthenticationToken));
			}
            
			ServerOptions options = BuildServer.GetServerOptions();
			// Lists are filled and selections restored only on the first request; on postback the
			// drop-downs keep their state themselves.
			if (!IsPostBack)
			{
				if (!String.IsNullOrEmpty(options.Appearance.Message))
				{
					// InnerHtml means the configured message is rendered as markup rather than as
					// escaped text.
					DivUserMessage.InnerHtml = options.Appearance.Message;
					DivUserMessage.Visible = true;
				}

				DropDownListView.DataSource = Views.ViewRegistry.Views.Keys;
				DropDownListView.DataBind();

			    // The list holds the GroupKey names, so its SelectedValue can later be turned back
			    // into the enum with Enum.Parse.
			    DropDownListGroupBy.DataSource = Enum.GetNames(typeof (ProjectDisplay.GroupKey));
			    DropDownListGroupBy.DataBind();

				if (Session["ProjectView"] == null)
				{
					if (!String.IsNullOrEmpty(AuthenticationToken))
					{
						string projectView = Profile.GetValue(GetAuthentication(), Username, ProfileProperty.View);
						if (!String.IsNullOrEmpty(projectView))
						{
							// If the stored value is no longer in the list, FindByValue returns
							// null and IndexOf gives -1. The session then stores the value that
							// was actually selected, not the raw profile string.
							DropDownListView.SelectedIndex = DropDownListView.Items.IndexOf(DropDownListView.Items.FindByValue(projectView));
							Session["ProjectView"] = DropDownListView.SelectedValue;
						}
					}
					else if (!String.IsNullOrEmpty(options.Appearance.DefaultView))
					{
						// The server default is not saved to session, so later first loads check
						// the profile and default again.
						DropDownListView.SelectedIndex = DropDownListView.Items.IndexOf(DropDownListView.Items.FindByValue(options.Appearance.DefaultView));
					}

				}
				else
				{
					string projectView = Session["ProjectView"] as string;
					DropDownListView.SelectedIndex = DropDownListView.Items.IndexOf(DropDownListView.Items.FindByValue(projectView));
				}

			    // Sorting has no server default, so with no session or profile value the list
			    // keeps its own initial selection.
			    if (Session["ProjectSort"] == null)
			    {
                    if (!String.IsNullOrEmpty(AuthenticationToken))
                    {
                        string projectSort = Profile.GetValue(GetAuthentication(), Username, ProfileProperty.ProjectSortType);
                        if (!String.IsNullOrEmpty(projectSort))
                        {
                            DropDownListSortBy.SelectedIndex = DropDownListSortBy.Items.IndexOf(DropDownListSortBy.Items.FindByValue(projectSort));
                            Session["ProjectSort"] = projectSort;
                        }
                    }
			    }
			    else
			    {
			        string projectSort = Session["ProjectSort"].ToString();
                    DropDownListSortBy.SelectedIndex = DropDownListSortBy.Items.IndexOf(DropDownListSortBy.Items.FindByValue(projectSort));
			    }

			    string projectGrouping = string.Empty;
			    if (Session["ProjectGrouping"] == null)
			    {
			        if (!string.IsNullOrEmpty(AuthenticationToken))
			        {
			            // The null-coalescing keeps the session value a non-null string, so the
			            // ToString call in the else branch cannot fail on a stored null.
			            projectGrouping = Profile.GetValue(GetAuthentication(), Username, ProfileProperty.ProjectGrouping) ?? string.Empty;
			            DropDownListGroupBy.SelectedIndex = DropDownListGroupBy.Items.IndexOf(DropDownListGroupBy.Items.FindByValue(projectGrouping));
			            Session["ProjectGrouping"] = projectGrouping;
			        }
                    else if (!string.IsNullOrEmpty(options.Appearance.DefaultGrouping))
					{
                        DropDownListGroupBy.SelectedIndex = DropDownListGroupBy.Items.IndexOf(DropDownListGroupBy.Items.FindByValue(options.Appearance.DefaultGrouping));
					}

		        }
			    else
			    {
			        projectGrouping = Session["ProjectGrouping"].ToString();
			        DropDownListGroupBy.SelectedIndex = DropDownListGroupBy.Items.IndexOf(DropDownListGroupBy.Items.FindByValue(projectGrouping));
			    }
			    
			}

			// Sys.Application.add_load runs these client functions after every ASP.NET AJAX load,
			// so grouping and row highlighting are set up again after partial updates.
			ClientScript.RegisterStartupScript(typeof(Page), "addload", "Sys.Application.add_load(GroupSetup);", true);
			ClientScript.RegisterStartupScript(typeof(Page), "rowHighlight", "Sys.Application.add_load(AddRowHighlighting);", true);

            if (Request.QueryString["StartProject"] != null || Request.QueryString["StopProject"] != null)
            {
                try
                {
                    // A link without the session's key was not made by this site for this user.
                    if (Request.QueryString["Key"] != StartStopKey)
                        throw new UserNotAuthenticatedException();
                    // If both parameters are present, StartProject takes precedence.
                    if (Request.QueryString["StartProject"] != null)
                        BuildServer.StartProject(AuthenticationToken, Request.QueryString["StartProject"], true);
                    else
                        BuildServer.StopProject(AuthenticationToken, Request.QueryString["StopProject"]);
                }
                catch (UserNotAuthenticatedException)
                {
                    lblError.Text = "The user is not authorized to perform this operation.";
                    lblError.Visible = true;
                    // Returning here skips BindProjects, so only the error is shown for this
                    // request.
                    return;
                }
                catch (Exception ex)
                {
                    lblError.Text = ex.Message;
                    lblError.Visible = true;
                    return;
                }
                // The redirect sits outside the try block, so the end of the response is not
                // caught by catch (Exception). Redirecting to the bare URL removes the query
                // string, so a browser refresh does not repeat the start or stop.
                Response.Redirect("Default.aspx", true);
                return;
            }

			bool hideLogForAnonymous = options.Project.HideLogFromAnonymousUsers;
            // The parse succeeds as long as the list still holds the GroupKey names bound on the
            // first load.
            ProjectDisplay.GroupKey groupBy = (ProjectDisplay.GroupKey) Enum.Parse(typeof (ProjectDisplay.GroupKey), DropDownListGroupBy.SelectedValue);
            BindProjects(hideLogForAnonymous, DropDownListSortBy.SelectedValue, groupBy);
		}

        protected void ProjectFilterControl_SelectionChanged(object sender, ProjectFilterChangedEventArgs args)
        {
            if (args.SelectedFilter is IComparableProjectFilter)
            {
                ShowOptionsAfterPostBack = true;
            }
        }

	    private void BindProjects(bool hideLogForAnonymous, string sortBy, ProjectDisplay.GroupKey groupBy)
		{
            Page.Cache.Remove("ConcurrentLimitReached");
            Page.Cache.Remove("ConcurrentLimit");

			// The group controls are created dynamically on every load, so earlier ones are
			// cleared before they are rebuilt.
			PlaceHolderView.Controls.Clear();

			IEnumerable<ProjectDef> projects = GetProjects(AuthenticationToken, ProjectFilterControl.GetFilterWithData());

            IDictionary<string, IEnumerable<ProjectDef>> groupedData = ProjectDisplay.GroupByUsing(groupBy, projects);

			int count = 0;
		    foreach (KeyValuePair<string, IEnumerable<ProjectDef>> pair in groupedData)
		    {
		        var grouped = pair.Value;
                // When sortBy is null, each group keeps the order returned by GroupByUsing.
                if (sortBy != null)
                    grouped = ProjectDisplay.SortUsing(sortBy, grouped);

                // A fresh view control is loaded for each group, because each group control keeps
                // its own view.
                IView view = LoadControl(ViewRegistry.Views[DropDownListView.SelectedValue]) as IView;
		        if (view != null)
                {
                    ucViewGroup viewGroup = LoadControl("~/Views/ucViewGroup.ascx") as ucViewGroup;
                    if (viewGroup != null)
                    {
                        // IDs run GroupControl0, GroupControl1 and so on. The count also advances
                        // when a control fails to load, so each ID follows the group's position
                        // and stays the same across postbacks while the grouping is unchanged.
                        viewGroup.ID = "GroupControl" + count;

                        viewGroup.GroupName = pair.Key;
                        viewGroup.View = view;
                        viewGroup.Projects = grouped;
                        viewGroup.Bind();
                        PlaceHolderView.Controls.Add(viewGroup);

                        // The view receives the same sorted projects as its group, along with the
                        // anonymous-log setting.
                        view.SetValues(grouped, hideLogForAnonymous);
                    }
                }

				count++;
            }


            if (projects.Count() < 1)
            {
                // This is a reference comparison with the registered "All" filter, which separates
                // "nothing defined" from "nothing matches this filter".
                if (ProjectFilterControl.CurrentFilter == ProjectFilterManager.Filters["All"])
                {
                    if (Request.IsAuthenticated)
                    {
                        lblNoBuilds.Text = "No builds have been defined.";
                    }
                    else
                    {
                        lblNoBuilds.Text = "No public builds to view.  Please log on to view the status of your builds.";
                    }
                }
                else
                    lblNoBuilds.Text = "No builds to be displayed with this filter.";
            }
            else
                lblNoBuilds.Text = "";
        }

		/// <summary>
		/// The choice is saved to the profile for signed-in users and always to session, which
		/// Page_Load reads first.
		/// </summary>
		protected void DropDownListView_SelectedIndexChanged(object sender, EventArgs e)
		{
			if (!String.IsNullOrEmpty(AuthenticationToken))
			{
				Profile.SetValue(GetAuthentication(), Username, ProfileProperty.View, DropDownListView.SelectedValue);
			}
			Session["ProjectView"] = DropDownListView.SelectedValue;
		}

		/// <summary>
		/// The handler does nothing itself, because the tick postback reruns Page_Load, which
		/// rebinds the projects.
		/// </summary>
		protected void TimerProjects_Tick(object sender, EventArgs e)
		{
		}

		protected void TimerRunOnce_Tick(object sender, EventArgs e)
		{
			// Disabling the timer in its own handler makes it fire only once.
			TimerRunOnce.Enabled = false;
		}

		/// <summary>
		/// As with the view, the new sort goes to the profile when signed in and always to session.
		/// </summary>
		protected void DropDownListSortBy_SelectedIndexChanged(object sender, EventArgs e)
		{
		    if (!string.IsNullOrEmpty(AuthenticationToken))
		    {
		        Profile.SetValue(GetAuthentication(), Username, ProfileProperty.ProjectSortType, DropDownListSortBy.SelectedValue);
		    }
		    Session["ProjectSort"] = DropDownListSortBy.SelectedValue;
		}

        protected void DropDownListGroupBy_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (!String.IsNullOrEmpty(AuthenticationToken))
            {
                Profile.SetValue(GetAuthentication(), Username, ProfileProperty.ProjectGrouping, DropDownListGroupBy.SelectedValue);
            }
            // Whatever is stored here is read back and parsed as a GroupKey name on the next load.
            Session["ProjectGrouping"] = DropDownListGroupBy.SelectedValue;
        }
	}
}
