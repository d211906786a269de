/*
 * A persistent page bound to a project: the project name comes from ProjectPage.GetProjectName and
 * is combined with the authentication token into the ClientAuthentication this page returns.
 */
using System.Web;
using System.Web.UI;
using SolviRia.FinalBuilderServer.Management.Roles;
using SolviRia.FinalBuilderServer.Management.Authentication;

namespace SolviRia.FinalBuilderServer.Web.Classes
{
    public abstract class PersistentProjectPage : PersistentPage, IProjectPage
    {
        public string ProjectName
        {
            get { return ProjectPage.GetProjectName(this); }
        }

        internal override ClientAuthentication GetAuthentication()
        {
            return new ClientAuthentication(AuthenticationToken, ProjectName);
        }
    }
}
