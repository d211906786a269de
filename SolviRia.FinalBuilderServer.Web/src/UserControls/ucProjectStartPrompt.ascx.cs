/*
 * Builds the prompt shown before manually starting a project: it explains what stands in the way,
 * gathers variable values, and starts the build on click. BindControls runs on every load. Each
 * Bind method shows its panel and raises _shouldDisplay when its case applies: suspended, already
 * queued, unmet start conditions, the concurrent limit, or already running. If none apply, the
 * queue choice is hidden. Variable prompts are bound last, so they raise ShouldDisplay without
 * bringing that choice back.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using SolviRia.FinalBuilderServer.Conditions;
using SolviRia.FinalBuilderServer.Engine;
using SolviRia.FinalBuilderServer.Management.Authorization;
using SolviRia.FinalBuilderServer.ServerAPI;
using SolviRia.FinalBuilderServer.Web.Classes;

namespace SolviRia.FinalBuilderServer.Web.UserControls
{
	public partial class ucProjectStartPrompt : CommonUserControl
	{
		private string _projectName;
		private ProjectDef _project;
		private bool _shouldDisplay = false;
		private String _triggerLinkId;

		/// <summary>
		/// Only set during BindControls, so it reads false until this control's Load has run while
		/// visible and with a project name.
		/// </summary>
		public bool ShouldDisplay
		{
			get { return _shouldDisplay; }
		}

		protected void Page_Load(object sender, EventArgs e)
		{
			BindControls();
		}

		private void BindControls()
		{
			if ((!String.IsNullOrEmpty(_projectName)) && (Visible))
			{
				_shouldDisplay = false;

				BindPanelSuspended();
				BindPanelQueue();
				BindPanelCondition();
				BindConcurrentLimit();
				// Running comes last, so its hiding of the radio buttons holds whatever the
				// earlier steps found.
				BindPanelRunning();

				if (!_shouldDisplay)
					PanelRadioButtons.Visible = false;

				BindPanelVariables();
			}
		}

		private void BindPanelRunning()
		{
			if (Project.IsRunning)
			{
				PanelRunning.Visible = true;
				_shouldDisplay = true;
				PanelRadioButtons.Visible = false;
			}
		}

		private void BindConcurrentLimit()
		{
			bool limitReached;
			int limit;
			// Page.Cache is application-wide, so the first answer is reused by later requests
			// until the entries leave the cache.
			if (Page.Cache["ConcurrentLimitReached"] == null)
			{
				limitReached = CommonPage.BuildServer.IsConcurrentLimitReached(out limit);
				Page.Cache["ConcurrentLimitReached"] = limitReached;
				Page.Cache["ConcurrentLimit"] = limit;
			}
			else
			{
				limitReached = (bool)Page.Cache["ConcurrentLimitReached"];
				limit = (int)Page.Cache["ConcurrentLimit"];
			}

			if (limitReached)
			{
				PanelConcurrentLimit.Visible = true;
				LabelConcurrentLimit.Text = limit.ToString();
				_shouldDisplay = true;
			}
		}

		private void BindPanelQueue()
		{		
			if (CommonPage.BuildServer.IsProjectQueued(ProjectName))
			{
				try
				{
					var queueItems = CommonPage.GetQueuedBuilds(CommonPage.GetAuthentication());
					// Queued builds for all projects are fetched and then narrowed to this project
					// by ID.
					var projectQueueItems = Array.FindAll(queueItems, b => b.ProjectId == Project.ProjectID);

					List<String> startedBy = new List<string>();
					foreach (var item in projectQueueItems)
					{
						var user = item.StartInformation.StartedBy;
						if (!startedBy.Contains(user))
							startedBy.Add(user);
					}

					// Each starter is listed once, in first-seen order. For example, three builds
					// by "u1", "u2", "u1" give: 3 builds started by "u1", "u2". A single build
					// gives: a build started by "u1".
					var single = projectQueueItems.Length == 1;
					LabelQueueCount.Text = String.Format("{0} build{1} started by \"{2}\"", 
						single ? "a" : projectQueueItems.Length.ToString(), 
						single ? "" : "s",
						String.Join("\", \"", startedBy.ToArray()));
				}
				catch (UserNotAuthorizedException)										//not authorized, dont give away the user
				{
					LabelQueueCount.Text = "builds";
				}

				// The panel is still shown when names are withheld.
				PanelQueue.Visible = true;
				_shouldDisplay = true;
			}
		}

		private void BindPanelCondition()
		{
			var conditions = CommonPage.BuildServer.CheckProjectManualStart(ProjectName);

			var conditionNames = new String[conditions.Length];
			var bypassable = true;

			if (conditions.Length > 0)
			{
				for (int i = 0; i < conditions.Length; i++)
				{
					// The build can be queued past the conditions only if every unmet condition's
					// action is Queue. Any other action disables RadioQueue and shows
					// LabelCannotQueue instead. For example, one condition "C" gives: an unmet
					// condition ("C").
					bypassable = bypassable && (conditions[i].Action == ConditionAction.Queue);
					conditionNames[i] = conditions[i].Name;
				}

				var single = conditions.Length == 1;
				LabelConditions.Text = String.Format("{0} unmet condition{1} (\"{2}\")", 
					single ? "an" : conditions.Length.ToString(), 
					single ? "" : "s", 
					String.Join("\", \"", conditionNames));

				PanelCondition.Visible = true;
				_shouldDisplay = true;

				LabelRequeue.Visible = bypassable;
				LabelCannotQueue.Visible = !bypassable;
				RadioQueue.Enabled = bypassable;
			}
		}

		private void BindPanelSuspended()
		{
			if (Project.IsSuspended)
			{
				PanelSuspended.Visible = true;
				_shouldDisplay = true;

				UserPopupSuspendedBy.Username = Project.Suspension.SuspendedBy;
				// Remaining time is the suspension Date plus SuspendedFor seconds, minus now. For
				// example, a project suspended at 10:00 for 3600 seconds and viewed at 10:15 shows
				// 45 minutes.
				LabelSuspendedFor.Text = ContentFormatters.FormatTimeSpan(Project.Suspension.Date.AddSeconds(Project.Suspension.SuspendedFor) - DateTime.Now);

				if (!String.IsNullOrEmpty(Project.Suspension.Reason))
					LabelSuspensionReason.Text = "Reason Given: " + HttpUtility.HtmlEncode(Project.Suspension.Reason) + "<br />";
				else
					LabelSuspensionReason.Visible = false;
			}
		}

		private void BindPanelVariables()
		{
			bool displayVariablePrompt = GetDisplayVariablePrompt();

			// This is a logical OR with the earlier flags. PanelRadioButtons is not touched here,
			// so prompts alone do not show the queue choice.
			_shouldDisplay = (_shouldDisplay) ? true : displayVariablePrompt;

			PanelVariables.Visible = displayVariablePrompt;
			VariablePromptControl.Visible = displayVariablePrompt;
			VariablePromptControl.ProjectName = Project.Name;
		}

		#region Public Properties
		public string ProjectName
		{
			get { return _projectName; }
			set { _projectName = value; }
		}

		public String TriggerLinkId
		{
			get { return _triggerLinkId; }
			set { _triggerLinkId = value; }
		}

		public ProjectDef Project
		{
			// Loaded once and kept in _project, so changing ProjectName later in the same request
			// does not reload it. Null when the name is empty or the lookup returns nothing.
			get 
			{
				if ((_project == null) && (!String.IsNullOrEmpty(_projectName)))
					_project = CommonPage.GetProject(CommonPage.AuthenticationToken, _projectName);

				return _project;
			}
		}

		#endregion

		/// <summary>
		/// True when any variable to set has a Prompt, and false for a missing project. The same
		/// test picks the StartProject overload on click.
		/// </summary>
		private bool GetDisplayVariablePrompt()
		{
			bool result = false;
			if (Project != null)
			{
				foreach (var projectVariable in Project.VariablesToSet)
				{
					if (projectVariable.Prompt != null)
					{
						result = true;
						break;
					}
				}
			}

			return result;
		}

		protected void LinkButtonStart_Click(object sender, EventArgs e)
		{
			if (Project != null)
			{
				//start the project.
				bool queueIfAlreadyRunning = RadioQueue.Checked;
				// RadioQueue's state becomes the queue-if-running flag. When prompts exist, the
				// values gathered by VariablePromptControl are passed too.
				if (GetDisplayVariablePrompt())
					CommonPage.BuildServer.StartProject(CommonPage.AuthenticationToken, Project.Name, queueIfAlreadyRunning, VariablePromptControl.GetVariables(), false);
				else
					CommonPage.BuildServer.StartProject(CommonPage.AuthenticationToken, Project.Name, queueIfAlreadyRunning);
			}

			// This runs even when Project is null. Redirect with true ends the response, so
			// nothing after it runs.
			System.Threading.Thread.Sleep(200);
			Response.Redirect("~/Default.aspx", true);			
		}
	}
}
