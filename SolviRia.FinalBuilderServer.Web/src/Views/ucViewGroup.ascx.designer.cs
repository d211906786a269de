using System.Web.UI.WebControls;

namespace SolviRia.FinalBuilderServer.Web.Views
{
    public partial class ucViewGroup
    {
        protected Panel PanelGroupContainer;
        protected Literal LiteralProjectGroupHeader;
        protected PlaceHolder PlaceHolderView;
    }
}
