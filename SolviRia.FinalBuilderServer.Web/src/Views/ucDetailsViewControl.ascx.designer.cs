using System.Web.UI.WebControls;

namespace SolviRia.FinalBuilderServer.Web.Views
{
    public partial class ucDetailsViewControl
    {
        protected PlaceHolder PlaceHolderProjects;
    }
}
