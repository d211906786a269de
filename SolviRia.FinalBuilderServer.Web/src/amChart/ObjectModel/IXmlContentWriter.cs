/*
 * Declares a contract for objects that write themselves as an XmlElement with a given name inside
 * a given XmlDocument.
 */
namespace SolviRia.FinalBuilderServer.Web.amChart.ObjectModel
{
    #region Using directives

using System.Xml;

#endregion
    
    public interface IXmlContentWriter
    {
        #region Methods
        XmlElement WriteXml(XmlDocument document, string name);
        #endregion Methods
    }
}
