using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;

namespace SolviRia.FinalBuilderServer.Web
{
    public partial class Users
    {
        protected GridView GridViewUsers;
        protected Label LabelError;
        protected SecureControls.SecureHyperLink HyperLinkAddUserImage;
        protected SecureControls.SecureHyperLink HyperLinkAddUser;
        protected Label LabelNotes;
        protected HtmlGenericControl ListItemUsage;
        protected Button ButtonReturn;
    }
}
