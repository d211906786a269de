/*
 * Fills labels with the active, inactive and total user counts and the number of unused user
 * licences. This happens on the first request only, so the values are not refreshed on postbacks.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using SolviRia.FinalBuilderServer.Management.Licensing;
using SolviRia.FinalBuilderServer.Web.Classes;

namespace SolviRia.FinalBuilderServer.Web.UserControls
{
    public partial class ucUserStatistics : CommonUserControl
    {
        #region UserControl Event Handling

        protected void Page_Load(object sender, EventArgs e)
        {
            if (!IsPostBack)
            {
                BindStatistics();
            }
        }

        #endregion UserControl Event Handling

        #region Methods

        private void BindStatistics()
        {
            int activeUserCount = CommonPage.Users.ActiveUserCount;
            int totalUserCount = CommonPage.Users.UserCount;

            LabelActiveUsers.Text = activeUserCount.ToString();
            // The inactive count is derived, not read. For example, 12 users in total with 9
            // active gives 3.
            LabelInactiveUsers.Text = Convert.ToString(totalUserCount - activeUserCount);
            LabelTotalUsers.Text = totalUserCount.ToString();
            LabelLicensesRemaining.Text = CommonPage.Licenses.GetUnusedLicenseCount(LicenseType.User).ToString();
        }

        #endregion Methods
    }
}
