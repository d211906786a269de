/*
 * Code-behind for the inhibitor edit page with an empty load handler, so this class adds no logic
 * of its own on load or postback.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using SolviRia.FinalBuilderServer;
using SolviRia.FinalBuilderServer.Web;
using SolviRia.FinalBuilderServer.Web.UserControls;
using SolviRia.FinalBuilderServer.ServerAPI;
using SolviRia.FinalBuilderServer.Remoting;


namespace SolviRia.FinalBuilderServer.Web
{
    public class InhibitorEdit : System.Web.UI.Page
    {


        #region Web Control Event Handlers

        protected void Page_Load(object sender, System.EventArgs e)
        {

        }

        #endregion
}
}
