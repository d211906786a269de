/*
 * Lets a user set, take or remove responsibility for a project's failure. The details control gets
 * the project on every request. On first load, permission checks choose which panel shows, and
 * SetControlVisibleState reflects whether someone is already responsible, both then and after a
 * removal.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using SolviRia.FinalBuilderServer.Management.Roles;
using SolviRia.FinalBuilderServer.ServerAPI;
using SolviRia.FinalBuilderServer.Management.Users;
using SolviRia.FinalBuilderServer.Web.Classes;

namespace SolviRia.FinalBuilderServer.Web
{
		public partial class ProjectFailureResponsibility : ProjectPage
		{
				protected void Page_Load(object sender, EventArgs e)
				{
						// Assigned before the postback check so the details control knows the
						// project on every request, including the remove click.
						FailureDetails.Project = ProjectName;

						if ((!IsPostBack) && (!string.IsNullOrEmpty(ProjectName)))
						{
								//Show set or take depending on permission level
								bool canSet = Authorization.HasPermission(GetAuthentication(), Permission.SetUserResponsibleForFailedProject);
								bool canTake = Authorization.HasPermission(GetAuthentication(), Permission.TakeResponsibilityForFailedProject);
								PanelSetResponsibility.Visible = canSet;
								// The set panel covers taking responsibility, so a user holding
								// both permissions sees only the set panel.
								PanelTakeResponsibility.Visible = canTake && !canSet;
								if (canSet)
								{
										//Bind users
										DropDownListUsers.DataSource = Users.GetUsers(GetAuthentication());
										DropDownListUsers.DataBind();
										// Preselects the signed-in user in the list.
										DropDownListUsers.SelectedIndex = DropDownListUsers.Items.IndexOf(
																					DropDownListUsers.Items.FindByValue(CurrentUser.Username));
								}

								SetControlVisibleState();
						}
				}

				public void SetControlVisibleState()
				{
						ProjectDef project = GetProject(AuthenticationToken, ProjectName);
						if (project != null)
						{
								// A non-null FailureResponsibility means someone is responsible,
								// so removal is offered and the label reads "Change" instead of
								// "Set".
								bool hasResponsibility = (project.FailureResponsibility != null);
								PanelRemoveResponsibility.Visible = hasResponsibility;
								LabelSetResponsibleUser.Text = hasResponsibility ? "Change Responsible User" : "Set Responsible User";
						}
				}

				protected override SolviRia.FinalBuilderServer.Management.Roles.Permission[] RequiredPermissions
				{
						get
						{
								return new[] { Permission.SetUserResponsibleForFailedProject, Permission.TakeResponsibilityForFailedProject };
						}
				}

				protected void ButtonSet_Click(object sender, EventArgs e)
				{
						//Set responsibility
						CommonPage.BuildServer.SetProjectResponsibility(AuthenticationToken,
								 ProjectName, DropDownListUsers.SelectedValue, TextBoxComment.Text);
						// Passing true ends the response, so nothing else on the page runs after
						// the redirect.
						Response.Redirect("~/Default.aspx", true);
				}

				protected void LinkButtonRemoveResponsiblity_Click(object sender, EventArgs e)
				{
						//Remove responsibility
						CommonPage.BuildServer.RemoveCurrentProjectResponsibility(AuthenticationToken, ProjectName);
						// Stays on the page and refreshes the details and panels to show the
						// cleared state.
						FailureDetails.UpdateDetails();
						SetControlVisibleState();
				}

				protected void ButtonCancel_Click(object sender, EventArgs e)
				{
						Response.Redirect("~/Default.aspx", true);
				}
		}
}
