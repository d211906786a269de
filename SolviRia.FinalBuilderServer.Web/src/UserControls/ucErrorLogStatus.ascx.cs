/*
 * Shows admins the server's error log entries as a bulleted list. The list is filled only when the
 * host page calls SetValues with a manager proxy, because Page_Load does nothing. The block is
 * hidden when there are no entries. The clear button empties the error log on the server and calls
 * SetValues again, so the block hides itself.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using SolviRia.FinalBuilderServer.Remoting;
using SolviRia.FinalBuilderServer.ServerAPI;

namespace SolviRia.FinalBuilderServer.Web.UserControls
{
    public partial class ucErrorLogStatus : System.Web.UI.UserControl
    {
        protected void Page_Load(object sender, EventArgs e)
        {

        }

        public void SetValues(IFBServerManager serverManager)
        {
            // Non-admins get no server call, and the error block keeps whatever visibility the
            // markup gives it.
            if (!CurrentUser.GetIsAdmin(this.Page)) return;

            LogEntry[] errors = serverManager.GetErrorLogEntries(EntryType.Error);

            if (errors.Length == 0)
            {
                this.DivConfigurationError.Visible = false;
                return;
            }
            else
            {
                this.DivConfigurationError.Visible = true;
                
            }

            this.ListConfigurationErrors.DataSource = errors;
            this.ListConfigurationErrors.DataBind();
            

        }

        protected void LinkButtonClear_Click(object sender, ImageClickEventArgs e)
        {            
            IFBServerManager serverManager = (IFBServerManager)RemotingHelper.CreateProxy(typeof(IFBServerManager));
            serverManager.ClearErrorLogEntries(EntryType.Error);
            // Reusing SetValues after clearing gives an empty result, which hides the error block
            // in the same postback.
            SetValues(serverManager);            
        }
    }
}
