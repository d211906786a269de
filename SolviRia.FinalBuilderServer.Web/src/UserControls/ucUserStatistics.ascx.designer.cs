namespace SolviRia.FinalBuilderServer.Web.UserControls
{
    public partial class ucUserStatistics
    {
        protected global::System.Web.UI.WebControls.Label Label1;
        protected global::System.Web.UI.WebControls.Label Label2;
        protected global::System.Web.UI.WebControls.Label Label3;
        protected global::System.Web.UI.WebControls.Label LabelActiveUsers;
        protected global::System.Web.UI.WebControls.Label LabelInactiveUsers;
        protected global::System.Web.UI.WebControls.Label LabelTotalUsers;
        protected global::System.Web.UI.WebControls.Label LabelLicensesRemaining;
    }
}
