/*
 * Serves a PNG kept in the cache under the session id plus "-TempImages", chosen by the Name query
 * value. A missing cache entry, name or image gives 404. Any other failure, including a name that
 * does not end in ".png", gives 500, and the response is ended in every case.
 */
namespace SolviRia.FinalBuilderServer.Web
{
  using System;
  using System.Collections.Generic;
  using System.IO;
  using System.Web.UI.WebControls;
  using SolviRia.FinalBuilderServer.Web.Classes;

  public class TempImage : CommonPage
  {
    protected System.Web.UI.HtmlControls.HtmlForm form1;

    protected void Page_Load(object sender, System.EventArgs e)
    {
      try
      {
        IDictionary<string, byte[]> tempImages = Cache.Get(Session.SessionID + "-TempImages") as IDictionary<string, byte[]>;
        var name = Request.QueryString["Name"];

        if (tempImages == null || string.IsNullOrEmpty(name) || !tempImages.ContainsKey(name))
        {
          Response.StatusCode = 404;
          return;
        }

        var stream = tempImages[name];

        // set type
        var ext = System.IO.Path.GetExtension(name);
        // The extension check is case-sensitive, so a name ending in ".PNG" goes to the 500 path.
        if (ext == ".png")
        {
          Response.ContentType = "image/png";
        }
        else
        {
          throw new ApplicationException("Unknown file extension");
        }

        Response.OutputStream.Write(stream, 0, stream.Length);
      }
      catch
      {
        Response.StatusCode = 500;
      }
      finally
      {
        Response.End();
      }
    }
  }
}
