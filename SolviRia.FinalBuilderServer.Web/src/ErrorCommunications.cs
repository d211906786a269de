/*
 * Error page shown after an unhandled exception. On first load it takes the exception left in
 * application state under "LastException", removes it, and shows a panel for each back-end service
 * that looks unreachable. The log panel depends on the exception's type, while the build and
 * management panels come from live probe calls. The exception details are formatted as HTML into a
 * block that a client script reveals on click. With no stored exception the visitor is redirected
 * home.
 */
namespace SolviRia.FinalBuilderServer.Web
{
  using System;
  using System.Text;
  using System.Web;
  using System.Web.UI;
  using System.Web.UI.HtmlControls;
  using System.Web.UI.WebControls;
  using SolviRia.FinalBuilderServer.Log.Connection;
  using SolviRia.FinalBuilderServer.Management;
  using SolviRia.FinalBuilderServer.Remoting;
  using SolviRia.FinalBuilderServer.Web.Classes;

  public class ErrorCommunications : System.Web.UI.Page
  {
    protected HtmlHead HeadError;
    protected HtmlForm formError;
    protected Image ImageLogo;
    protected Image ImageHelp;
    protected HyperLink HyperLinkStatus;
    protected Panel PanelBuildServerUnavailable;
    protected Panel PanelManagementServerUnavailable;
    protected Panel PanelLogServerUnavailable;
    protected HyperLink HyperLinkShowAdditionalContent;
    protected HtmlGenericControl DivAdditionalContent;
    protected Label LabelAdditionalInformation;

    protected void Page_Load(object sender, System.EventArgs e)
    {
      if (!IsPostBack)
      {
        // get the exception
        this.UnhandledException = Application["LastException"] as Exception;
        // Removing the entry keeps the next request from showing the same exception; the copy in
        // ViewState carries it across postbacks.
        Application.Remove("LastException");

        if (this.UnhandledException != null)
        {
          // log server
          this.PanelLogServerUnavailable.Visible = this.UnhandledException is LogConnectionException;
          // Each probe is a remote call, made only on the page's first load.
          this.PanelBuildServerUnavailable.Visible = !this.BuildServerAvailable();
          this.PanelManagementServerUnavailable.Visible = !this.ManagementServerAvailable();

          var sb = new StringBuilder();
          ContentFormatters.FormatException(sb, this.UnhandledException);
          this.LabelAdditionalInformation.Text = ContentFormatters.ConvertToHtml(sb.ToString());
        }
        else
        {
          Response.Redirect("~/Default.aspx", true);
        }
      }

      // click events
      this.Page.ClientScript.RegisterClientScriptBlock(
        typeof(ErrorCommunications),
        "ShowAdditionalContent",
        @"
                <script type='text/javascript'>
                    function ShowAdditionalContent(linkId, panelId)
                    {
                        var link = document.getElementById(linkId);
                        var panel = document.getElementById(panelId);
                        
                        link.style.display = 'none';
                        panel.style.display = 'block';
                    }
                </script>
                ");
      // ClientID gives the rendered ids of the link and div; the handler hides the link, shows the
      // div and returns false so the link does not navigate.
      this.HyperLinkShowAdditionalContent.Attributes.Add("onclick",
        string.Format("ShowAdditionalContent('{0}', '{1}'); return false", this.HyperLinkShowAdditionalContent.ClientID, this.DivAdditionalContent.ClientID));
    }

    private Exception UnhandledException
    {
      // Stored in ViewState so the exception outlives the removed application entry across
      // postbacks.
      get { return ViewState["Exception"] as Exception; }
      set { ViewState["Exception"] = value; }
    }

    private bool BuildServerAvailable()
    {
      try
      {
        // Any failure while creating the proxy or calling GetProductVersion counts as unavailable.
        var server = RemotingHelper.CreateProxy<IFBServerManager>();
        server.GetProductVersion();

        return true;
      }
      catch
      {
        return false;
      }
    }

    private bool ManagementServerAvailable()
    {
      try
      {
        // The service counts as available when HasDefaultUser runs without throwing; its result is
        // ignored.
        ManagementHelper.AuthenticationService(s =>
        {
          s.HasDefaultUser();
        });

        return true;
      }
      catch
      {
        return false;
      }
    }
  }
}
