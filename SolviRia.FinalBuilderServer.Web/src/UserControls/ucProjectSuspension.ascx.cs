using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using SolviRia.FinalBuilderServer.Management.Roles;
using SolviRia.FinalBuilderServer.ServerAPI;
using SolviRia.FinalBuilderServer.Web.Classes;

namespace SolviRia.FinalBuilderServer.Web.UserControls
{
    /// <summary>
    /// Implements support for suspending and resuming a project.
    /// </summary>
    public partial class ucProjectSuspension : CommonUserControl
    {
        #region Private Fields

        /// <summary>
        /// Name of the target project.
        /// </summary>
        private String _projectName = null;
    
        /// <summary>
        /// Reference to the target project.
        /// </summary>
        /// <remarks>
        /// The value is lazily assigned on first request.
        /// </remarks>
        private ProjectDef _project = null;

        #endregion Private Fields

        #region Page Event Handlers

        /// <summary>
        /// Performed when the page is loaded.
        /// </summary>
        /// <param name="sender">Event source.</param>
        /// <param name="e">Event data.</param>
        protected void Page_Load(object sender, EventArgs e)
        {
            // Null makes the controls follow the stored project state on every request, postbacks
            // included. The click handlers run after Load and overwrite this with the state they
            // just set.
            UpdateControls(null);
        }

        #endregion Page Event Handlers

        #region Private Methods

        /// <summary>
        /// Updates the controls to represent the current state.
        /// </summary>
        /// <param name="isSuspended">Flag indicating whether the project is suspended.
        /// </param>
        /// <remarks>
        /// Pass null to determine state from the project record.
        /// </remarks>
        private void UpdateControls(Nullable<Boolean> isSuspended)
        {
            // An explicit value is used right after a suspend or resume call. The cached project
            // record still holds the old state, so reading it here would show the wrong state.
            if (isSuspended.HasValue)
            {
                // The suspend popup is offered only while the project is not suspended. Once
                // suspended, only the resume link remains.
                PopupPanelSuspend.Visible = (!isSuspended.Value);
                LinkButtonToggleSuspension.Text = (isSuspended.Value) ? "Resume" : "Suspend";
                LabelIsSuspended.Text = (isSuspended.Value) ? "Yes" : "No";

                // The secure section is given the permission for the action the link will perform
                // next, so the link is shown only to users allowed to do that action.
                SecureSectionSuspended.Permissions =
                    (isSuspended.Value)
                        ? new Permission[] { Permission.ResumeSuspendedProjects }
                        : new Permission[] { Permission.SuspendProjects };
            }
            else
            {
                // If the project can't be found, every control keeps its markup default.
                if (Project != null)
                {
                    if (!Project.IsSuspended)
                    {
                        PopupPanelSuspend.Visible = true;
                        LabelIsSuspended.Text = "No";
                        LinkButtonToggleSuspension.Text = "Suspend";
                        SecureSectionSuspended.Permissions = new Permission[] { Permission.SuspendProjects };
                    }
                    else
                    {
                        PopupPanelSuspend.Visible = false;
                        LabelIsSuspended.Text = "Yes";
                        LinkButtonToggleSuspension.Text = "Resume";
                        SecureSectionSuspended.Permissions = new Permission[] { Permission.ResumeSuspendedProjects };
                    }
                }
            }
        }

        #endregion Private Methods

        #region Public Properties

        /// <summary>
        /// Returns the reference to the target project.
        /// </summary>
        private ProjectDef Project
        {
            get
            {
                // Looked up at most once per control instance, so once per request. Later reads in
                // the same request return this object even after a suspend or resume.
                if (_project == null)
                    _project = CommonPage.GetProject(
                        CommonPage.AuthenticationToken,
                        ProjectName);

                return _project;
            }
        }


        /// <summary>
        /// Gets or sets the name of the target project.
        /// </summary>
        public String ProjectName
        {
            get { return _projectName; }
            set { _projectName = value; }
        }
        #endregion Public Properties

        #region Event Handlers

        /// <summary>
        /// Performed when the "Suspend" link button has been clicked.
        /// </summary>
        /// <param name="sender">Event sender.</param>
        /// <param name="e">Event data.</param>
        protected void LinkButtonSuspend_Click(object sender, EventArgs e)
        {
            if (Project != null)
            {
                try
                {
                    // GetSuspensionTime is evaluated before the server call. A non-numeric
                    // duration throws FormatException, which this catch reports through the same
                    // error label.
                    CommonPage.BuildServer.SuspendProject(
                        CommonPage.AuthenticationToken,
                        ProjectName,
                        GetSuspensionTime(),
                        TextBoxReason.Text);
                }
                catch (Exception ex)
                {
                    // The controls are left unchanged on failure, so the popup stays available for
                    // another try.
                    LabelSuspendError.Text = "Could not suspend project: " + ex.Message;
                    return;
                }

                // The project record is not read again. The controls are set straight to the
                // suspended state.
                UpdateControls(true);
            }
        }


        /// <summary>
        /// Returns the suspension time the user specified.
        /// </summary>
        /// <returns>The suspension time.</returns>
        private TimeSpan GetSuspensionTime()
        {
            // Zero is returned if the units drop-down holds anything other than the three handled
            // values.
            TimeSpan span = TimeSpan.Zero;

            Double value;
            // Parsed with the current culture and fractions are allowed. For example, "1.5" with
            // Hours gives 1 hour 30 minutes. A negative number is passed on unchanged.
            if (Double.TryParse(TextBoxSuspendFor.Text, out value))
            {
                switch (DropDownListUnits.SelectedValue)
                {
                    case "Minutes":
                        span = TimeSpan.FromMinutes(value);
                        break;

                    case "Hours":
                        span = TimeSpan.FromHours(value);
                        break;

                    case "Days":
                        span = TimeSpan.FromDays(value);
                        break;
                }
            }
            else
            {
                // An empty or non-numeric entry throws here rather than being sent as a zero
                // duration.
                throw new FormatException(
                    "The specified suspension time is not in the corrent format");
            }

            return span;
        }


        /// <summary>
        /// Performed when the "Toggle Suspension" link button has been clicked.
        /// </summary>
        /// <param name="sender">Event sender.</param>
        /// <param name="e">Event data.</param>
        protected void LinkButtonToggleSuspension_Click(object sender, EventArgs e)
        {
            if (Project != null)
            {
                // This handler only ever resumes. Suspending goes through the popup and
                // LinkButtonSuspend_Click.
                CommonPage.BuildServer.ResumeProject(CommonPage.AuthenticationToken, ProjectName);

                UpdateControls(false);
            }
        }

        #endregion Event Handlers
    }
}
