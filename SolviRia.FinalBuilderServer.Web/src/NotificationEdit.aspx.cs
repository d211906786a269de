/*
 * Adds or edits one recipient's notification settings for the project named in the query string.
 * The "User" query value picks the mode. When it names an existing recipient of the project, that
 * recipient's notification types are edited. Otherwise a new recipient is added, chosen from users
 * not yet notified or "All Users". Saving sends the OR of the ticked types to the build server,
 * and both buttons return to the project's edit page.
 */
using System;
using System.Collections.Generic;
using System.Web.UI.WebControls;

using SolviRia.FinalBuilderServer.Mail.Notifications;
using SolviRia.FinalBuilderServer.ServerAPI;
using SolviRia.FinalBuilderServer.Web.Classes;

namespace SolviRia.FinalBuilderServer.Web
{
	public class NotificationEdit : ProjectPage
    {
        public const String NotificationKey = "ProjectNotificationRecipient";
		#region Private Variables

		private String ReturnURL;

		#endregion

        #region Controls

        protected Label LabelTitle;
        protected Label LabelUser;
        protected DropDownList DropDownListUsers;
        protected Label LabelNotifiedOn;
        protected CheckBoxList CheckBoxListType;
        protected Label LabelNotes;
        protected Button ButtonSave;
        protected Button ButtonCancel;

        #endregion

        #region UI

        /// <summary>
        /// ReturnURL is a plain field that does not survive between requests, so it is rebuilt on
        /// every load, including the postback that runs the button handlers.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            ReturnURL = ReturnURL = "~/ProjectEdit.aspx?ProjectName=" + System.Web.HttpUtility.UrlEncode(ProjectName);

            if (!IsPostBack)
            {
                // Checkboxes are bound before the project-name check, one per NotificationType
                // value except None, each with the enum name as its value and formatted display
                // text.
                CheckBoxListType.DataSource = EnumBinder.GetItems<NotificationType>(NotificationTypeConvertor, NotificationType.None); 
                CheckBoxListType.DataBind();

                // Without a project name no users are listed and the page keeps its markup state.
                if (String.IsNullOrEmpty(ProjectName))
                    return;

                ProjectDef project = GetProject(AuthenticationToken, ProjectName);
                BindUsers(project);
                BindRecipient(project);
            }
        }

        #endregion

        #region Abstract Methods

        /// <summary>
        /// Asks for create permission when there is no User query value and for modify permission
        /// otherwise.
        /// </summary>
        protected override Management.Roles.Permission[] RequiredPermissions
		{
			get
			{
                if (String.IsNullOrEmpty(Recipient))
				    return new Management.Roles.Permission[] { Management.Roles.Permission.CreateProjectsNotifications };
                else
                    return new Management.Roles.Permission[] { Management.Roles.Permission.ModifyProjectNotifications };
			}
		}

        #endregion

		#region Internal Methods

        /// <summary>
        /// Lists every user, then drops those already notified for this project so nobody is added
        /// twice; when editing, the current recipient stays so it can be selected. "All Users"
        /// (value "*") is inserted after the removals, so it is never removed.
        /// </summary>
        private void BindUsers(ProjectDef project)
        {
            DropDownListUsers.DataSource = Users.GetUsers(GetAuthentication());
            DropDownListUsers.DataBind();

            NotificationRecipientCollection recipients = project.Notifications.Recipients;
            foreach (NotificationRecipient recipient in recipients)
            {
                // The condition reduces to Recipient being empty or differing from this entry's
                // user name.
                if (String.IsNullOrEmpty(Recipient) // If we are adding then we need to remove all users that have already been set
                    || (!String.IsNullOrEmpty(Recipient) && Recipient != recipient.Username)) // If we are updating we should still remove all but the current user
                    DropDownListUsers.Items.Remove(DropDownListUsers.Items.FindByValue(recipient.Username));
            }

            DropDownListUsers.Items.Insert(0, new ListItem("All Users", "*"));
        }

        private void BindRecipient(ProjectDef project)
        {
            if (String.IsNullOrEmpty(ProjectName))
                return;

            // Edit mode needs both a User value and a matching recipient on the project; anything
            // else shows the add title.
            if ((!String.IsNullOrEmpty(Recipient)) && project.Notifications.Recipients.Contains(Recipient))
            {
                // user is not empty and it already exists for this project, this means we are updating
                NotificationRecipient recipient = project.Notifications.Recipients[Recipient];

                DropDownListUsers.SelectedIndex = DropDownListUsers.Items.IndexOf(DropDownListUsers.Items.FindByValue(Recipient));
                // The drop-down is locked while editing; save then uses Recipient rather than the
                // selected value.
                DropDownListUsers.Enabled = false;

                // foreach possible notification check its mask on the current notifcaiton and mark it appropriatly
                foreach (ListItem item in CheckBoxListType.Items)
                {
                	NotificationType type = (NotificationType)Enum.Parse(typeof(NotificationType), item.Value);
                	// Types are bit flags: a box is ticked when all of its bits are in the
                	// recipient's mask, e.g. a mask of A|C ticks A and C but not B.
                	item.Selected = (recipient.Type & type) == type;
                }
            }
            else
            {
                LabelTitle.Text = "Add Project Notification";
                this.Page.Title = "FinalBuilder Server - Add Project Notification";
            }
        }

		#endregion

        #region Public Methods

        /// <summary>
        /// Parses each ticked item's value back to the enum and ORs it in; with nothing ticked the
        /// result is None.
        /// </summary>
        public NotificationType GetSelectedTypes()
        {
            NotificationType selectedTypes = NotificationType.None;
            foreach (ListItem item in CheckBoxListType.Items)
            {
                if (item.Selected)
                    selectedTypes |= (NotificationType)Enum.Parse(typeof(NotificationType), item.Value);
            }
            return selectedTypes;
        }

        #endregion

        #region Properties

        /// <summary>
        /// The URL-decoded "User" query value; null when the query has no such key.
        /// </summary>
        public String Recipient
        {
            get
            {
                return System.Web.HttpUtility.UrlDecode(Request.QueryString["User"]);
            }
        }

        #endregion

        #region Event Handlers

		/// <summary>
		/// The project is reloaded so that update versus add is decided at save time, with the same
		/// test BindRecipient uses. The redirect runs only after the server call returns, so an
		/// exception leaves the user on this page.
		/// </summary>
		protected void ButtonSave_Click(object sender, System.EventArgs e)
		{
            if (String.IsNullOrEmpty(ProjectName))
                return;
            
            ProjectDef project = GetProject(AuthenticationToken, ProjectName);
            
            if ((!String.IsNullOrEmpty(Recipient)) && project.Notifications.Recipients.Contains(Recipient))
                BuildServer.UpdateProjectNotification(AuthenticationToken, ProjectName, Recipient, GetSelectedTypes());
            else
                BuildServer.AddProjectNotification(AuthenticationToken, ProjectName, DropDownListUsers.SelectedValue, GetSelectedTypes());
			
            Response.Redirect(ReturnURL);
		}

		protected void ButtonCancel_Click(object sender, System.EventArgs e)
		{
		    Response.Redirect(ReturnURL);
		}

        #endregion

        #region Helper Functions

        /// <summary>
        /// Matches the EnumBinder.GetName delegate by casting the boxed value back to
        /// NotificationType before formatting.
        /// </summary>
        private String NotificationTypeConvertor(Object value)
        {
            NotificationType val = (NotificationType) value;
            return ContentFormatters.FormatNotificationType(val);
        }

        #endregion
        
    }
}
