/*
 * Edits per-project access overrides for each user who is not an administrator. Page_Load turns
 * away users without ModifyProjectAccess. On first load, BindUsers fills the grid and
 * gvAccess_RowDataBound sets each row's Allowed or Denied button from that user's lists. On save,
 * SaveUsers reads the buttons back row by row, reloads each user, edits its allowed and denied
 * lists for this project and writes both back through the users service before returning to
 * ReturnURL.
 */
using System;
using System.Collections.Generic;
using System.Web.UI.WebControls;
using SolviRia.FinalBuilderServer.Management.Roles;
using SolviRia.FinalBuilderServer.Management.Users; // User
using SolviRia.FinalBuilderServer.Management.Remoting; // IUsersService
using SolviRia.FinalBuilderServer.Remoting; // ManagementHelper
using SolviRia.FinalBuilderServer.Web.Classes;
using System.Xml.XPath;

namespace SolviRia.FinalBuilderServer.Web
{
    public partial class ProjectUserOverrides : ProjectPage
    {
        protected void Page_Load(object sender, EventArgs e)
        {
             // Only show if have access
                if (!(Authorization.HasPermission(GetAuthentication(), Permission.ModifyProjectAccess)))
                {
                    // The single-argument Redirect ends the response, so the grid is never bound
                    // for unauthorized users.
                    Response.Redirect("~/Default.aspx");
                }
            if (!IsPostBack)
            {
                BindUsers();
            }

        }

        // Binds all users not in the Administrators group
        private void BindUsers()
        {
            var users = new List<User>(Users.GetUsers(GetAuthentication()));
            User[] administrators = null;
            // The administrators array is filled inside the service callback and is only read
            // after that call returns.
            ManagementHelper.UsersService(s => { administrators = s.GetActiveUsersWithRole(GetAuthentication(), "Administrator", true, null); });

            foreach (User user in administrators)
            {
                // Matches on username, so every entry with that name is dropped, duplicates
                // included.
                users.RemoveAll(x => x.Username == user.Username);
            }

            gvAccess.DataSource = users;
            gvAccess.DataBind();
        }

        void SaveUsers()
        {
            string prj = GetProject().ProjectID;
            foreach (GridViewRow row in gvAccess.Rows)
            {
                // Rows are keyed by username through DataKeys; rows with an empty key are skipped.
                string username = gvAccess.DataKeys[row.RowIndex].Value as string;
                if (!string.IsNullOrEmpty(username))
                {
                    bool userExists = false;

                    ManagementHelper.UsersService(delegate(IUsersService s)
                    {
                        userExists = s.Exists(username);
                    });


                    if (userExists)
                    {
                        // The user is reloaded from the service rather than taken from the grid,
                        // so the lists edited below are the ones stored at save time.
                        User user = null;
                        ManagementHelper.UsersService(delegate(IUsersService s)
                        {
                            user = s.GetUser(username);
                        });

                        bool allowed = ((RadioButton)row.FindControl("rbAllowed")).Checked;
                        bool denied = ((RadioButton)row.FindControl("rbDenied")).Checked;
                        // Each list gains the project ID once (Contains guards against duplicates)
                        // when its button is checked and loses it otherwise. A row with neither
                        // button checked removes the project from both lists.
                        if (allowed)
                        {
                            if (!user.AllowedProjects.Contains(prj))
                                user.AllowedProjects.Add(prj);
                        }
                        else
                        {
                            user.AllowedProjects.Remove(prj);
                        }

                        if (denied)
                        {
                            if (!user.DeniedProjects.Contains(prj))
                                user.DeniedProjects.Add(prj);
                        }
                        else
                        {
                            user.DeniedProjects.Remove(prj);
                        }

                        var auth = GetAuthentication();

                        // Both lists are written back for every existing user row, even when
                        // nothing changed, so each row costs three service calls.
                        ManagementHelper.UsersService(delegate(IUsersService s)
                        {
                            s.SetUserProjectAccessListsProjectsList(auth, user.Username,
                              user.AllowedProjects, user.DeniedProjects);
                        });
                    }
                }
            }
        }

        protected void btnSave_Click(object sender, EventArgs e)
        {
            SaveUsers();

            Response.Redirect(ReturnURL);
        }

        protected void btnCancel_Click(object sender, EventArgs e)
        {
            Response.Redirect(ReturnURL);
        }

        protected void gvAccess_RowDataBound(object sender, System.Web.UI.WebControls.GridViewRowEventArgs e)
        {
            // Header and footer rows carry no data item.
            if (e.Row.DataItem == null)
                return;

            string prj = GetProject().ProjectID;

            var user = e.Row.DataItem as User;
            // Disabling the Denied button means the signed-in user cannot deny themselves access
            // to this project.
            if (Username == user.Username)
            {
                (e.Row.FindControl("rbDenied") as RadioButton).Enabled = false;
            }
            // If the project is in both lists, the else-if order makes Denied win.
            if (user.DeniedProjects.Contains(prj))
            {
                (e.Row.FindControl("rbDenied") as RadioButton).Checked = true;
            }
            else if (user.AllowedProjects.Contains(prj))
            {
                (e.Row.FindControl("rbAllowed") as RadioButton).Checked = true;
            }
        }
    }
}
