/*
 * Renders an XML string to text with an XSLT stylesheet read from the named theme folder under
 * ~/App_Themes.
 */
namespace SolviRia.FinalBuilderServer.Web.Classes
{
  using System.IO;
  using System.Text;
  using System.Web;
  using System.Web.Hosting;
  using System.Xml;
  using System.Xml.Xsl;

  public static class XmlTransform
  {
    private static string GetXsltPath(string theme, string filename)
    {
      return HostingEnvironment.MapPath(string.Format("~/App_Themes/{0}/{1}", theme, filename));
    }

    internal static string TransformXML(string rawXML, string theme, string xsltFilename)
    {
      var styleSheet = GetXsltPath(theme, xsltFilename);

      XmlDocument myXmlDoc = new XmlDocument();
      // A null resolver keeps the parser from loading external entities or DTDs named in the raw
      // XML.
      myXmlDoc.XmlResolver = null;
      myXmlDoc.LoadXml(rawXML);

      XslCompiledTransform transform = new XslCompiledTransform();
      transform.Load(styleSheet);

      var sb = new StringBuilder();
      var settings = transform.OutputSettings;
      // The writer takes the stylesheet's own output settings, so its declared output method,
      // encoding and indentation shape the returned string.
      XmlWriter writer = XmlWriter.Create(sb, settings);
      transform.Transform(myXmlDoc, null, writer);

      return sb.ToString();
    }
  }
}
