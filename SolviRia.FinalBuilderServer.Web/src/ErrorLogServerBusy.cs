/*
 * Page shown when the log server is busy; on first load it clears the exception left in
 * application state under "LastException" and sends the visitor home when none was stored.
 */
namespace SolviRia.FinalBuilderServer.Web
{
  using System;
  using System.Web;
  using System.Web.UI;
  using System.Web.UI.HtmlControls;
  using System.Web.UI.WebControls;
  using SolviRia.FinalBuilderServer.Log.Connection;
  using SolviRia.FinalBuilderServer.Management;
  using SolviRia.FinalBuilderServer.Management.Remoting;
  using SolviRia.FinalBuilderServer.Remoting;

  public class ErrorLogServerBusy : System.Web.UI.Page
  {
    protected void Page_Load(object sender, System.EventArgs e)
    {
      if (!IsPostBack)
      {
        // get the exception
        var ex = Application["LastException"] as Exception;
        Application.Remove("LastException");

        if (ex == null)
        {
          Response.Redirect("~/Default.aspx");
        }
      }
    }
  }
}
