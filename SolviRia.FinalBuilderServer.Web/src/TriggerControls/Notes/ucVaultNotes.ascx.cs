/*
 * Code-behind for a notes user control; its Page_Load is empty, so only its markup renders.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;

namespace SolviRia.FinalBuilderServer.Web.TriggerControls.Notes
{
    public class ucVaultNotes : System.Web.UI.UserControl
    {
        protected void Page_Load(object sender, EventArgs e)
        {

        }
    }
}
